/*
 * xUnit tests that drive the business classes without a window. FormRecorder takes the Form's
 * place and logs each call made on it, and Biz gives each test a fresh database file copied from a
 * template and wires a business object to it. The PlanBIZ, RemindBIZ and UserBIZ tests cover local
 * plans, reminders and login, and the sync tests cover uploading and fetching plans. The login and
 * sync tests need a cloud server at CLOUD_URL. These classes share static Global state (user,
 * token, cache, sync flag), so parallel runs are switched off and tests reset that state before
 * use. The QA tests check note answering and a small text classifier.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Bussiness;
using Dornelor;
using Model;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Stands where the window stands: records the calls the business classes make on their Form.</summary>
    public class FormRecorder
    {
        /// <summary>
        /// Every method appends under a lock on Calls, because business classes may call back from
        /// worker threads while the test thread polls Has.
        /// </summary>
        public readonly List<string> Calls = new List<string>();
        /// <summary>
        /// ShowRemindPlan keeps the Plan object itself here rather than a string in Calls, so tests
        /// can read its name and status.
        /// </summary>
        public readonly List<Plan> Reminded = new List<Plan>();
        private void Record(string call) { lock (Calls) Calls.Add(call); }
        public void SetLoginbtnText(string t) { Record("SetLoginbtnText:" + t); }
        public void SetUnlockbtnText(string t) { Record("SetUnlockbtnText:" + t); }
        public void SyncCloudToPC() { Record("SyncCloudToPC"); }
        public void ToMain() { Record("ToMain"); }
        public void ToMainWithUnlock() { Record("ToMainWithUnlock"); }
        public void Toast(string msg) { Record("Toast:" + msg); }
        public void Navigate(string url) { Record("Navigate:" + url); }
        /// <summary>
        /// The text is dropped, so tests can only check that this was called.
        /// </summary>
        public void SetbtnplansyncText(string t) { Record("SetbtnplansyncText"); }
        /// <summary>
        /// Arguments are dropped. SyncTests poll for this entry as the sign that a cloud-to-PC sync
        /// has finished.
        /// </summary>
        public void LoadToDoList(int status, int orderType = 0) { Record("LoadToDoList"); }
        public void ShowRemindPlan(Plan plan) { lock (Calls) Reminded.Add(plan); }
        /// <summary>
        /// This is an exact string match, so a caller must include the full argument after the
        /// colon, for example "Toast:" followed by the whole message.
        /// </summary>
        public bool Has(string call) { lock (Calls) return Calls.Contains(call); }
    }

    public static class Biz
    {
        /// <summary>A fresh local database made from the template the program ships.</summary>
        public static Callano_DbContext NewLocalDb()
        {
            // A unique temp file per call keeps each test's plans apart from every other test's.
            string file = Path.Combine(Path.GetTempPath(), "oktodo_" + Guid.NewGuid().ToString("N") + ".db");
            // The template is read from a dll folder beside the test binaries; File.Copy throws if
            // it is missing.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dll", "template.db"), file);
            return new Callano_DbContext("Data Source=" + file + ";Version=3");
        }

        /// <summary>
        /// Sets the three members the tests rely on. A plain SynchronizationContext posts callbacks
        /// to the thread pool rather than to a UI thread.
        /// </summary>
        public static T With<T>(T biz, Callano_DbContext db, FormRecorder form) where T : BaseBIZ
        {
            biz.Callano_DbContext = db;
            biz.Form = form;
            biz.SyncContext = new SynchronizationContext();
            return biz;
        }

        public static void WaitFor(Func<bool> done, int seconds = 20)
        {
            // Polls every 100 ms and fails through Assert.True once the deadline passes. For
            // example, the default 20 s allows about 200 checks.
            DateTime until = DateTime.Now.AddSeconds(seconds);
            while (!done())
            {
                Assert.True(DateTime.Now < until, "timed out");
                Thread.Sleep(100);
            }
        }

        /// <summary>The cloud stand-in from stubs/, started by .ci/run; its address is a setting.</summary>
        public static void UseCloud()
        {
            // Global.website is static, so this address stays set for every later test in the run.
            Global.website = Environment.GetEnvironmentVariable("CLOUD_URL");
            Assert.False(string.IsNullOrEmpty(Global.website), "CLOUD_URL is not set (.ci/run starts the cloud stand-in)");
        }
    }

    public class PlanBIZTests
    {
        [Fact]
        public void InsertListCountFilterSortPageAndDelete()
        {
            PlanBIZ biz = Biz.With(new PlanBIZ(), Biz.NewLocalDb(), null);
            // The assertions below expect only the first line to become PLANNAME and a fresh plan
            // to be unsynced with a GUID.
            ExecuteResult added = biz.InsertTODO("买牛奶\r\n两盒", "生活");
            Assert.True(added.Success);
            Plan milk = biz.Callano_DbContext.Plan.Fetch(added.ID);
            Assert.Equal("买牛奶", milk.PLANNAME);
            Assert.Equal((int)Plan.Status.NotStart, milk.PLANSTATUS);
            Assert.Equal(0, milk.SYNC_FLAG);
            Assert.False(string.IsNullOrEmpty(milk.PLANGUID));

            DateTime now = DateTime.Now;
            var db = biz.Callano_DbContext.Plan;
            db.Insert(new Plan { PLANNAME = "写周报", CONTENT = "周五前", PLANTYPE = "工作", PLANSTATUS = 2, PRIORIRY_CODE = 1, STARTTIME = now.AddDays(-1), ENDTIME = now.AddDays(3), ADDTIME = now.AddMinutes(1), EDITTIME = now.AddMinutes(-5) });
            db.Insert(new Plan { PLANNAME = "开会", CONTENT = "周报评审", PLANTYPE = "工作", PLANSTATUS = 3, PRIORIRY_CODE = 3, STARTTIME = now, ENDTIME = now.AddDays(-2), ADDTIME = now.AddMinutes(2), EDITTIME = now.AddMinutes(5) });
            db.Insert(new Plan { PLANNAME = "跑步", PLANTYPE = "生活", PLANSTATUS = 1, PRIORIRY_CODE = 2, STARTTIME = now.AddDays(1), ENDTIME = now, ADDTIME = now.AddMinutes(3), EDITTIME = now.AddMinutes(1) });

            MODEL.PlanCount all = biz.FetchCount("", "");
            // The expected counts over the four plans fit status 1 as not started, 2 as going and
            // 3 as done.
            Assert.Equal(new[] { 4, 2, 1, 1, 1 }, new[] { all.RecordCount, all.NoStartCount, all.GoingCount, all.DoneCount, all.TodayTodoCount });
            // Only 写周报 (in its name) and 开会 (in its content) match here, which shows that the
            // keyword is searched in CONTENT too.
            MODEL.PlanCount work = biz.FetchCount("周报", "工作");
            Assert.Equal(new[] { 2, 0, 1, 1, 0 }, new[] { work.RecordCount, work.NoStartCount, work.GoingCount, work.DoneCount, work.TodayTodoCount });

            // Names from page 0 with size 10 for a status filter and order type; the meaning of
            // each order code is fixed only by the lists expected below.
            Func<int, int, string[]> names = (status, order) => biz.FetchToDoList("", "", 0, 10, status, order).Select(p => p.PLANNAME).ToArray();
            // Order 0 lists the newest ADDTIME first: 跑步 +3 min, 开会 +2, 写周报 +1, then 买牛奶.
            Assert.Equal(new[] { "跑步", "开会", "写周报", "买牛奶" }, names(0, 0));
            Assert.Equal(new[] { "跑步", "买牛奶", "写周报", "开会" }, names(0, 1));
            Assert.Equal(new[] { "写周报", "跑步", "开会", "买牛奶" }, names(0, 2));
            Assert.Equal(new[] { "写周报", "开会", "跑步", "买牛奶" }, names(0, 3));
            Assert.Equal(new[] { "开会", "跑步", "写周报", "买牛奶" }, names(0, 4));
            Assert.Equal(new[] { "开会", "跑步", "买牛奶", "写周报" }, names(0, 5));
            Assert.Equal(new[] { "跑步", "买牛奶" }, names(1, 0));
            Assert.Equal(new[] { "写周报" }, names(2, 0));
            Assert.Equal(new[] { "开会" }, names(3, 0));
            Assert.Equal(new[] { "跑步" }, names(4, 0));
            Assert.Equal(new[] { "开会", "写周报" }, biz.FetchToDoList("周报", "", 0, 10, 0, 0).Select(p => p.PLANNAME));
            // Page index 1 with size 2 skips the first two entries of the order-0 list, so page
            // indexes count from 0.
            Assert.Equal(new[] { "写周报", "买牛奶" }, biz.FetchToDoList("", "", 1, 2, 0, 0).Select(p => p.PLANNAME));
            Assert.Equal(new[] { "工作", "生活" }, biz.FetchLabelCategoryList());
            Assert.Equal(3, biz.FetchTodoList().Count);

            // Deletion is soft: the row remains with DELETE_FLAG 1 and SYNC_FLAG 0, and it drops
            // out of lists and counts.
            Assert.True(biz.Delete(added.ID).Success);
            Assert.DoesNotContain("买牛奶", names(0, 0));
            Assert.Equal(3, biz.FetchCount("", "").RecordCount);
            Plan deleted = db.Fetch(added.ID);
            Assert.Equal(1, deleted.DELETE_FLAG);
            Assert.Equal(0, deleted.SYNC_FLAG);
            // An id with no row gives Success false, not an exception.
            Assert.False(biz.Delete(9999).Success);
        }
    }

    public class RemindBIZTests
    {
        [Fact]
        public void RemindsWhenTheStartOrEndMinuteComes()
        {
            Callano_DbContext db = Biz.NewLocalDb();
            // Near the end of a minute the test waits 5 s, so that now and next fall into two
            // consecutive minutes.
            if (DateTime.Now.Second > 55) Thread.Sleep(5000);
            DateTime now = DateTime.Now, next = now.AddMinutes(1);
            // This plan is due in the current minute and must be reminded within 5 s. 已完成 has
            // status 3 and must never be reminded, so 提醒我 is expected as the second reminder.
            db.Plan.Insert(new Plan { PLANNAME = "本分钟", PLANSTATUS = 1, STARTTIME = now, ENDTIME = now.AddMinutes(5) });
            db.Plan.Insert(new Plan { PLANNAME = "已完成", PLANSTATUS = 3, STARTTIME = next, ENDTIME = next });
            db.Plan.Insert(new Plan { PLANNAME = "提醒我", PLANSTATUS = 1, STARTTIME = next, ENDTIME = next.AddMinutes(1) });
            FormRecorder form = new FormRecorder();
            RemindBIZ remind = Biz.With(new RemindBIZ(), db, form);
            // The PlanBIZ inside RemindBIZ needs the database set separately, because With sets
            // only RemindBIZ's own context.
            remind.PlanBIZ.Callano_DbContext = db;
            // The cache of plans to do is loaded before the first look, with the reload flag down:
            // the remind threads that the window tests leave running would reload it from their own database.
            Global.IsUpdateCache = false;
            Global.TodoPlanList = remind.PlanBIZ.FetchTodoList();
            remind.Start();
            Biz.WaitFor(() => form.Reminded.Count > 0, 5);
            Assert.Equal("本分钟", form.Reminded[0].PLANNAME);
            // Up to 130 s covers waiting for the next minute plus slack. The reminded plan is
            // expected with status Doing.
            Biz.WaitFor(() => form.Reminded.Count > 1, 130);
            Assert.Equal("提醒我", form.Reminded[1].PLANNAME);
            Assert.Equal((int)Plan.Status.Doing, form.Reminded[1].PLANSTATUS);
        }
    }

    public class UserBIZTests
    {
        private static UserBIZ NewUserBIZ(Callano_DbContext db, FormRecorder form, string name, string password)
        {
            UserBIZ biz = Biz.With(new UserBIZ(), db, form);
            biz.UserName = name;
            biz.Password = password;
            return biz;
        }

        [Fact]
        public void LoginByPasswordAndTokenLogoutUnlockAndSso()
        {
            Biz.UseCloud();
            // Clears the static user that an earlier test may have left.
            Global.user = null;
            Callano_DbContext db = Biz.NewLocalDb();

            FormRecorder wrong = new FormRecorder();
            // A wrong password must produce only the toast and must never switch to the main view.
            NewUserBIZ(db, wrong, "zhangsan", "bad").Login();
            Assert.True(wrong.Has("Toast:用户名或密码错误！"));
            Assert.False(wrong.Has("ToMain"));

            FormRecorder form = new FormRecorder();
            UserBIZ biz = NewUserBIZ(db, form, "zhangsan", "123456");
            // With ISREM set, the stored user is expected to have ISREM 1 and the token in BAK1.
            biz.ISREM = true;
            biz.Login();
            Assert.True(form.Has("ToMain") && form.Has("SyncCloudToPC") && form.Has("SetLoginbtnText:登录"));
            Assert.True(Global.LoginSuccess);
            Assert.Equal("张三", Global.UserName);
            User stored = biz.FetchCurrUser();
            Assert.Equal("zhangsan", stored.NAME);
            Assert.Equal(1, stored.ISREM);
            Assert.Equal(Global.TOKEN, stored.BAK1);

            FormRecorder auto = new FormRecorder();
            // Automatic login with an empty password sends the saved token from BAK1 instead.
            // Global.user must be the stored row, and the token is expected to come back
            // unchanged.
            UserBIZ autoBiz = NewUserBIZ(db, auto, stored.NAME, "");
            autoBiz.TOKEN = stored.BAK1;
            autoBiz.APP_AUTO_LOGIN = true;
            Global.user = stored;
            autoBiz.Login();
            Assert.True(auto.Has("ToMain"));
            Assert.Equal(stored.BAK1, Global.TOKEN);

            FormRecorder sso = new FormRecorder();
            UserBIZ ssoBiz = NewUserBIZ(db, sso, "", "");
            ssoBiz.TOKEN = Global.TOKEN;
            ssoBiz.NavigateURL = Global.website + "/sso";
            // Expected to obtain a one-time code for the token and navigate to NavigateURL with
            // ?CODE= appended; the page at that address names the user.
            ssoBiz.HttpLogin();
            string url = sso.Calls.Single(c => c.StartsWith("Navigate:")).Substring("Navigate:".Length);
            Assert.StartsWith(Global.website + "/sso?CODE=", url);
            // Fetching the page uses up the code on the server, so it can be fetched only once.
            Assert.Contains("张三", new System.Net.WebClient { Encoding = System.Text.Encoding.UTF8 }.DownloadString(url));

            FormRecorder unlock = new FormRecorder();
            // A value that differs on purpose, so the assertion shows that Unlock with the right
            // password wrote the password back into the local user row.
            Global.user.PASWD = "old";
            NewUserBIZ(db, unlock, "zhangsan", "123456").Unlock();
            Assert.True(unlock.Has("ToMainWithUnlock") && unlock.Has("SetUnlockbtnText:解锁"));
            Assert.Equal("123456", db.User.Fetch(Global.user.ID).PASWD);
            FormRecorder badUnlock = new FormRecorder();
            NewUserBIZ(db, badUnlock, "zhangsan", "bad").Unlock();
            Assert.True(badUnlock.Has("Toast:密码错误！"));

            // After Logout, FetchCurrUser is expected to return null.
            Assert.True(biz.Logout().Success);
            Assert.Null(biz.FetchCurrUser());
        }
    }

    public class SyncTests
    {
        private static User LoginAs(Callano_DbContext db)
        {
            // Clears the static user so that Login runs for the given database as a fresh login.
            Global.user = null;
            FormRecorder form = new FormRecorder();
            UserBIZ biz = Biz.With(new UserBIZ(), db, form);
            biz.UserName = "lisi";
            biz.Password = "654321";
            biz.Login();
            Assert.True(form.Has("ToMain"));
            return Global.user;
        }

        private static void CloudToPC(PlanBIZ biz, FormRecorder form)
        {
            // The test raises the flag before starting, and the sync thread is expected to lower
            // it when it is done.
            Global.Sync_Plan_Doing = true;
            biz.StartSyncCloudToPCTHD();
            Biz.WaitFor(() => form.Has("LoadToDoList"));
            Assert.False(Global.Sync_Plan_Doing);
        }

        private static void PCToCloud(PlanBIZ biz, int planID)
        {
            Global.Sync_Plan_Doing = true;
            biz.StartSyncPCToCloudTHD(planID);
            Biz.WaitFor(() => !Global.Sync_Plan_Doing);
        }

        [Fact]
        public void UploadsNewEditedAndDeletedPlansThatAnotherPCThenFetches()
        {
            Biz.UseCloud();
            Callano_DbContext pc1 = Biz.NewLocalDb();
            LoginAs(pc1);
            PlanBIZ biz1 = Biz.With(new PlanBIZ(), pc1, new FormRecorder());
            // A random 8-character tag keeps these plan names unique, because the cloud data file
            // persists between runs.
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            int keep = biz1.InsertTODO("保留" + tag, "同步").ID;
            int gone = biz1.InsertTODO("删除" + tag, "同步").ID;
            // Id 0 uploads every plan with SYNC_FLAG 0; afterwards none may remain unsynced.
            PCToCloud(biz1, 0);
            Assert.Empty(pc1.Plan.FetchList("select * from Plan where SYNC_FLAG=0"));

            Plan edited = pc1.Plan.Fetch(keep);
            edited.CONTENT = "已修改";
            // Marking the plan unsynced and moving EDITTIME forward makes it count as edited, both
            // for the upload and for the FromTime filter used by the later fetch.
            edited.SYNC_FLAG = 0;
            edited.EDITTIME = DateTime.Now.AddSeconds(1);
            pc1.Plan.Update(edited);
            PCToCloud(biz1, keep);
            biz1.Delete(gone);
            PCToCloud(biz1, gone);
            // Uploading the soft-deleted plan is expected to set its SYNC_FLAG back to 1.
            Assert.Equal(1, pc1.Plan.Fetch(gone).SYNC_FLAG);

            Callano_DbContext pc2 = Biz.NewLocalDb();
            // A new database with the same account plays a second PC.
            User user2 = LoginAs(pc2);
            FormRecorder form2 = new FormRecorder();
            PlanBIZ biz2 = Biz.With(new PlanBIZ(), pc2, form2);
            CloudToPC(biz2, form2);
            Assert.True(form2.Has("SetbtnplansyncText"));
            // The fetched plans must carry the edit and the delete flag, and deleted plans must
            // stay out of lists.
            Assert.Equal("已修改", pc2.Plan.Fetch(new Plan { PLANNAME = "保留" + tag }).CONTENT);
            Assert.Equal(1, pc2.Plan.Fetch(new Plan { PLANNAME = "删除" + tag }).DELETE_FLAG);
            Assert.DoesNotContain(biz2.FetchToDoList(tag, "", 0, 50, 0, 0), p => p.PLANNAME == "删除" + tag);
            DateTime synced = pc2.User.Fetch(user2.ID).PlanSyncMaxTime.Value;
            // PlanSyncMaxTime must reach the newest EDITTIME fetched, allowing 1 s of slack.
            Assert.True(synced >= edited.EDITTIME.Value.AddSeconds(-1));
        }
    }
}

namespace Tests
{
    public class QATests
    {
        [Fact]
        public void AnswersWithTheBestSentenceOfTheBestNote()
        {
            QASystem qa = new QASystem();
            // With no notes added, a fixed reply is expected.
            Assert.Equal("我没有学习过任何笔记，无法回答问题。", qa.AnswerQuestion("会议"));
            qa.Build(qa.AddNote(1, "项目会议", "项目会议定在周三下午三点。地点在三楼会议室。Bring the laptop.", 1, 0, "工作", "2024-05-01 10:00"));
            qa.Build(qa.AddNote(2, "购物清单", "周末去超市买牛奶。还要买鸡蛋和面包。", 1, 0, "生活", "2024-05-02 10:00"));
            qa.Build(qa.AddNote(3, "英语学习", "每天背二十个单词。The exam is on Friday.", 1, 0, "学习", "2024-05-03 10:00"));
            qa.Build();
            // The answer is one sentence of the best-scoring note. This question shares 会议 and 地点
            // with the second sentence of note 1.
            Assert.Equal("地点在三楼会议室。", qa.AnswerQuestion("会议地点在哪里？"));
            Assert.Equal("The exam is on Friday.", qa.AnswerQuestion("When is the exam?"));
            List<string> tokens = null;
            // The ref list receives the question's tokens, and 地 shows that Chinese text is split
            // into single characters.
            List<MODEL.NoteScore> scored = qa.AnswerQuestionList("会议地点在哪里？", ref tokens);
            Assert.Equal(3, scored.Count);
            Assert.Equal(1, scored.OrderByDescending(s => s.Score).First().Note.Id);
            Assert.Contains("地", tokens);
            qa.Build(qa.AddNote(4, "读书", "周末读一本小说。读完写一篇读后感，下次会议上分享。", 1, 0, "学习", "2024-05-04 10:00"));
            // Note 4 also mentions 会议, yet the answer still comes from note 1, from its first
            // sentence.
            Assert.Equal("项目会议定在周三下午三点。", qa.AnswerQuestion("会议"));
            Assert.Equal(new[] { "I don't know.", "Ask Tom." }, SentenceSplitter.SplitSentences("I don't know. Ask Tom."));
            // An abbreviation such as e.g. does not end a sentence.
            Assert.Equal(new[] { "Buy fruit, e.g. apples.", "Done." }, SentenceSplitter.SplitSentences("Buy fruit, e.g. apples. Done."));
        }

        [Fact]
        public void ClassifierTrainedOnLabelledNotesPredictsTheLabel()
        {
            // Tokens are lower-cased and punctuation is dropped. Chinese text is split per
            // character, and digits stand apart from Chinese characters but stay joined to Latin
            // letters, as in iphone15.
            Assert.Equal(new[] { "hello", "world", "明", "天", "3", "点", "iphone15" }, new ChineseEnglishTokenizer().Segment("Hello, World! 明天3点。iPhone15"));
            TextProcessor tp = new TextProcessor();
            string[,] notes = {
                { "明天上午开项目会议 project meeting", "工作" }, { "给客户发送报价邮件 send email to client", "工作" }, { "整理季度报告 quarterly report", "工作" },
                { "去超市买牛奶和鸡蛋 buy milk", "生活" }, { "周末打扫房间 clean room", "生活" }, { "交水电费 pay bills", "生活" },
                { "阅读英语课文 read english book", "学习" }, { "复习数学考试 math exam", "学习" }, { "背单词 study vocabulary", "学习" } };
            for (int i = 0; i < notes.GetLength(0); i++)
                tp.NoteList.Add(new MODEL.Note { Content = notes[i, 0] + " " + notes[i, 1], Category = notes[i, 1] });
            tp.BuildVocabulary(tp.NoteList.Select(n => n.Content));
            tp.AppendDic("milk");
            tp.BuildCategories(tp.NoteList.Select(n => n.Category));
            var data = tp.NoteList.Select(n => new MODEL.TrainingData { Input = tp.TextToVector(n.Content), Output = tp.LabelToVector(n.Category) }).ToList();
            SimpleNeuralNetwork nn = new SimpleNeuralNetwork();
            // The first layer maps the vocabulary-sized input to 100 units, and the second maps
            // 100 units to one output per category. Each layer's second argument equals the size
            // that comes before it.
            nn.AddLayer(new NeuralLayer(100, tp.GetVocabularyCount()));
            nn.AddLayer(new NeuralLayer(tp.GetCategoryCount(), 100));
            // 1000 passes over the nine examples with rate 0.1. Each prediction is turned back
            // into a label by VectorToLabel.
            for (int e = 0; e < 1000; e++)
                foreach (var d in data) nn.Train(d.Input, d.Output, 0.1);
            Assert.Equal("工作", tp.VectorToLabel(nn.Predict(tp.TextToVector("下午和客户开会 meeting"))));
            Assert.Equal("生活", tp.VectorToLabel(nn.Predict(tp.TextToVector("去超市买水果"))));
            Assert.Equal("学习", tp.VectorToLabel(nn.Predict(tp.TextToVector("准备英语考试 exam"))));
        }
    }
}
