/*
 * Tests the program's main window end to end under xUnit, through its real controls, menus and
 * dialogs. Win owns one shared STA UI thread, resets the database file and the global login state
 * before each window, and gives helpers that run reads and clicks on that thread and poll until a
 * condition holds. WindowTests seeds plans, opens a window through Win and checks card titles, tab
 * counts, dialogs, stored rows and the cloud. Steps that open a modal dialog go through Begin, so
 * the test thread stays free to find and answer the dialog while the dialog's loop keeps serving
 * Ui calls. The logout test runs this assembly's Main in a child mono process, because logging out
 * ends its process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Bussiness;
using CCWin.SkinControl;
using melnerex;
using melnerex.UC;
using Model;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The real main window (new FrmSetting(), shown on an STA thread that runs Application.Run), on the program's
    /// own database, driven through its controls, menus and dialogs. Mono sends every WindowsFormsSynchronizationContext
    /// to the thread that made the first control, so all windows share one such thread; they stay open after their
    /// test, since each one's reminder thread keeps calling it.
    /// </summary>
    public class Win
    {
        /// <summary>
        /// Shared context used to seed and read rows directly, bypassing the window; Start
        /// overwrites the file at the same path, so it always sees the current test's database.
        /// </summary>
        public static readonly Callano_DbContext Db = new Callano_DbContext(BaseBIZ.DbConnectionString);
        /// <summary>
        /// Static initializers run in textual order, so Db exists before the UI thread starts; the
        /// returned control is only an Invoke target for creating each window there.
        /// </summary>
        private static readonly Control UiThread = StartUiThread();
        /// <summary>
        /// Set on the UI thread by ThreadException or by Begin's catch, read by Wait on the test
        /// thread (hence volatile); Start clears it so one test's failure does not fail the next.
        /// </summary>
        private static volatile Exception Error;
        public FrmSetting Form;
        public string Marker;
        /// <summary>
        /// Written by the Load handler on the UI thread and polled by Wait on the test thread.
        /// </summary>
        private volatile bool _loaded;

        /// <summary>
        /// The thread's control gets its handle before Application.Run, so Invoke has a target as
        /// soon as the spin below sees IsHandleCreated; the spin gives up after 30 seconds.
        /// </summary>
        private static Control StartUiThread()
        {
            Control first = null;
            Thread t = new Thread(() =>
            {
                // Exceptions thrown by handlers in this message loop are stored instead of ending
                // the loop, so the next Wait reports them.
                Application.ThreadException += (s, e) => Error = e.Exception;
                first = new Control();
                first.CreateControl();
                // Runs the message loop with no main form, so it outlives every window;
                // IsBackground lets the test process exit while it still runs.
                Application.Run();
            });
            // WinForms windows and their modal dialogs expect a single-threaded apartment.
            t.SetApartmentState(ApartmentState.STA);
            t.IsBackground = true;
            t.Start();
            // first is assigned on the other thread; both checks are needed because the handle
            // exists only after CreateControl returns.
            SpinWait.SpinUntil(() => first != null && first.IsHandleCreated, 30000);
            return first;
        }

        /// <summary>A fresh program database (the shipped template), filled by seed, fresh global state, then a new window.</summary>
        public static Win Start(Action seed = null)
        {
            // Copying the template with overwrite gives every test the same starting rows; the
            // globals are reset before seed runs because seed may set TOKEN itself.
            string db = BaseBIZ.DbFile;
            Directory.CreateDirectory(Path.GetDirectoryName(db));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dll", "template.db"), db, true);
            Global.user = null;
            Global.LoginSuccess = Global.Sync_Plan_Doing = Global.IsUpdateCache = false;
            Global.TOKEN = Global.UserName = Global.LoginUserName = string.Empty;
            Error = null;
            Biz.UseCloud();
            // Seed runs on the test thread before the window exists, so its rows are in place for
            // the window's first load.
            seed?.Invoke();
            Win w = new Win();
            // Invoke blocks until the window is created and shown on the UI thread, so its handles
            // and synchronization context belong to that thread.
            UiThread.Invoke(new Action(() =>
            {
                w.Form = new FrmSetting();
                // The test host's base folder has no trailing separator (a program's has), which the window's own path needs.
                w.Form._INIPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.ini");
                // Subscribed before Show, because Show raises Load.
                w.Form.Load += (s, e) => w._loaded = true;
                w.Form.Show();
            }));
            w.Wait(() => w._loaded);
            return w;
        }

        /// <summary>
        /// Starts with zhangsan remembered (as a login with 记住我 leaves him) so the window logs in by itself,
        /// and waits until its first sync has brought a plan that only the cloud had.
        /// </summary>
        public static Win StartLoggedIn(Action seed = null)
        {
            // Six random hex characters, for example "云端3fa9c1", so a plan left in the cloud by an
            // earlier run cannot satisfy the wait below.
            string marker = "云端" + Guid.NewGuid().ToString("N").Substring(0, 6);
            Win w = Start(() =>
            {
                // Logs in over HTTP during seeding; the token goes into the user row's BAK1 with
                // ISREM and ISCURR set to 1, which is the state the window reads at startup.
                Global.TOKEN = new UserBIZ().HttpLogin("zhangsan", "123456", false).TOKEN;
                Db.User.Insert(new User { NAME = "zhangsan", CNNAME = "张三", ISREM = 1, ISCURR = 1, BAK1 = Global.TOKEN, EDITTIME = DateTime.Now });
                // The plan goes only to the cloud and never into the local database, so its card
                // appearing proves the window's startup sync pulled it.
                SyncBIZ.SyncPCToCloud("plan", null, new List<Plan> { P(marker) });
                seed?.Invoke();
            });
            w.Marker = marker;
            w.Wait(() => w.Texts("formtitle")[0] == "张三" && w.Cards().Contains(marker));
            return w;
        }

        /// <summary>
        /// Builds an unsaved plan; addMin and editMin shift ADDTIME and EDITTIME from now in
        /// minutes, and the sort tests depend on these offsets. SYNC_FLAG 0 is the not-yet-uploaded
        /// state that upload tests expect to change to 1.
        /// </summary>
        public static Plan P(string name, string type = "", int status = 1, int? prio = null, DateTime? start = null, DateTime? end = null, double addMin = 0, double editMin = 0, string content = "")
        {
            DateTime now = DateTime.Now;
            return new Plan { PLANGUID = Guid.NewGuid().ToString(), PLANNAME = name, CONTENT = content, PLANTYPE = type, PLANSTATUS = status, PRIORIRY_CODE = prio, STARTTIME = start, ENDTIME = end, ADDTIME = now.AddMinutes(addMin), EDITTIME = now.AddMinutes(editMin), SYNC_FLAG = 0, DELETE_FLAG = 0 };
        }

        /// <summary>
        /// Copies the ID the insert assigned back onto p.
        /// </summary>
        public static void Add(Plan p) { p.ID = Db.Plan.Insert(p).ID; }
        /// <summary>
        /// Uses a Plan with only PLANNAME set as the filter, so plan names must be unique within a
        /// test for this to find the intended row.
        /// </summary>
        public static Plan Stored(string name) { return Db.Plan.Fetch(new Plan { PLANNAME = name }); }

        /// <summary>
        /// Polls every 50 ms on the calling thread and checks Error first, so a UI failure ends the
        /// test at once; on timeout it fails with what() plus the text of every visible FrmMsg. It
        /// must not run on the UI thread, whose loop its conditions depend on.
        /// </summary>
        public void Wait(Func<bool> done, Func<string> what = null, int seconds = 30)
        {
            DateTime until = DateTime.Now.AddSeconds(seconds);
            while (!done())
            {
                if (Error != null) throw new Exception("the window failed", Error);
                if (DateTime.Now > until)
                    Assert.Fail("timed out: " + (what == null ? "" : what()) + " | messages shown: " + string.Join(";", Ui(() => Application.OpenForms.OfType<FrmMsg>().Where(f => f.Visible).Select(MsgText).ToArray())));
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Invoke blocks until the delegate has run on the UI thread and returns its result boxed,
        /// hence the cast.
        /// </summary>
        public T Ui<T>(Func<T> f) { return (T)Form.Invoke(f); }
        public void Ui(Action a) { Form.Invoke(a); }

        /// <summary>Starts a step that opens a modal dialog; the dialog's loop keeps answering Ui calls.</summary>
        public void Begin(Action a) { Form.BeginInvoke(new Action(() => { try { a(); } catch (Exception ex) { Error = ex; } })); }

        /// <summary>
        /// Reads any instance field, public or not, by name; a wrong field name yields a null
        /// FieldInfo, so the call throws.
        /// </summary>
        public static T Get<T>(object o, string field) { return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o); }
        /// <summary>
        /// The designer's control fields on the main window are private, so they are read by
        /// reflection.
        /// </summary>
        public T C<T>(string field) { return Get<T>(Form, field); }
        /// <summary>
        /// The text box typed into before Send or Query.
        /// </summary>
        public SkinTextBox Keyword { get { return C<SkinTextBox>("txtKeyword"); } }

        /// <summary>Raises Click of a control or menu item as a click does, or MouseDown with the given button.</summary>
        public static void Click(object c, MouseButtons button = MouseButtons.None)
        {
            // Calls the protected OnClick(EventArgs) or OnMouseDown(MouseEventArgs) found by
            // reflection, which runs the same handlers a real click runs without focus or screen
            // coordinates; mouse events carry one click at (0,0).
            bool mouse = button != MouseButtons.None;
            c.GetType().GetMethod(mouse ? "OnMouseDown" : "OnClick", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { mouse ? typeof(MouseEventArgs) : typeof(EventArgs) }, null)
                .Invoke(c, new object[] { mouse ? new MouseEventArgs(button, 1, 0, 0, 0) : EventArgs.Empty });
        }
        /// <summary>
        /// Synchronous, so only for handlers that return without opening a modal dialog; BeginClick
        /// is for those that do.
        /// </summary>
        public void Click(string field) { Ui(() => Click(C<object>(field))); }
        public void BeginClick(string field) { Begin(() => Click(C<object>(field))); }
        /// <summary>
        /// Matches only buttons directly on the dialog by exact text; clicked through Begin because
        /// pressing can close this dialog or open another.
        /// </summary>
        public void Press(Form dialog, string button) { Begin(() => Click(dialog.Controls.OfType<Button>().First(b => b.Text == button))); }
        /// <summary>
        /// Through Begin because a left click opens the modal edit dialog; a right click attaches
        /// the card menu.
        /// </summary>
        public void ClickCard(string name, MouseButtons button) { Begin(() => Click(Card("contentLabel", name), button)); }

        /// <summary>
        /// All fields are read in one Invoke, so the values come from the same moment.
        /// </summary>
        public string[] Texts(params string[] fields) { return Ui(() => fields.Select(f => C<Control>(f).Text).ToArray()); }

        /// <summary>Titles of the shown cards, in their order on screen (Render shows a page's cards together when it is done).</summary>
        public string[] Cards() { return Ui(() => C<Control>("container").Controls.OfType<MarkLabel>().Where(l => l.Visible && l.Name.StartsWith("contentLabel")).Select(l => l.Text.Split('\r')[0]).ToArray()); }
        /// <summary>
        /// Order matters, since SequenceEqual compares positions; the timeout message lists the
        /// cards shown at that time.
        /// </summary>
        public void WaitCards(params string[] titles) { Wait(() => Cards().SequenceEqual(titles), () => string.Join(",", Cards())); }
        /// <summary>
        /// Card controls are named part plus the stored row's ID, for example "contentLabel17" for
        /// ID 17; the collection's string indexer gives null when no such control exists.
        /// </summary>
        public MarkLabel Card(string part, string name) { long id = Stored(name).ID; return Ui(() => (MarkLabel)C<Control>("container").Controls[part + id]); }
        /// <summary>
        /// Null when the tile is hidden; otherwise its text, such as "20/45" for shown over total.
        /// </summary>
        public string MoreTile() { return Ui(() => { Control more = C<Control>("container").Controls["moreLabel"]; return more != null && more.Visible ? more.Text : null; }); }

        public T Dialog<T>(Func<T, bool> match = null, int seconds = 30) where T : Form
        {
            T found = null;
            // The assignment inside the lambda keeps the form that ended the wait, and the timeout
            // message names the awaited type.
            Wait(() => (found = Ui(() => Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (match == null || match(f))))) != null, () => "no " + typeof(T).Name, seconds);
            return found;
        }
        /// <summary>
        /// The first label placed directly on the message form is taken as its message.
        /// </summary>
        public static string MsgText(FrmMsg msg) { return msg.Controls.OfType<Label>().First().Text; }
        public string[] LabelsOf(Form f) { return Ui(() => f.Controls.OfType<Label>().Select(l => l.Text).ToArray()); }

        /// <summary>Mono's MessageBox is a Form ("MessageBoxForm") with its text in msgbox_text and OK/Cancel buttons.</summary>
        public Form Box(string text) { return Dialog<Form>(f => f.GetType().Name == "MessageBoxForm" && Get<string>(f, "msgbox_text") == text); }
        /// <summary>
        /// Waits until the box is hidden, so the next step cannot find it still open.
        /// </summary>
        public void Answer(string text, string button)
        {
            Form box = Box(text);
            Press(box, button);
            Wait(() => Ui(() => !box.Visible));
        }

        /// <summary>Child process for the logout test: FrmSetting.Logout ends the process with Environment.Exit(0).</summary>
        public static int Main(string[] args)
        {
            // Runs in a child process started by the logout test; Cancel is tried first to show
            // logout needs confirming.
            Win w = StartLoggedIn();
            w.BeginClick("menulogout");
            w.Answer("退出当前登录吗？退出后将不能再进行同步！", "Cancel");
            // After Cancel the login still holds and the window still exists.
            Assert.True(Global.LoginSuccess && !w.Form.IsDisposed);
            w.BeginClick("menulogout");
            w.Press(w.Box("退出当前登录吗？退出后将不能再进行同步！"), "OK");
            // OK should end the process with code 0 during this sleep; reaching the return gives
            // 3, which the parent's exit-code check rejects.
            Thread.Sleep(60000);
            return 3;
        }
    }

    /// <summary>
    /// Each test starts its own window on a fresh copy of the database, with windows from earlier
    /// tests still running on the shared UI thread.
    /// </summary>
    public class WindowTests
    {
        /// <summary>
        /// Default card order is newest ADDTIME first: Four gives addMin 3, 2, 1 and 0 to these
        /// four names in this order.
        /// </summary>
        private static readonly string[] All = { "跑步", "开会", "写周报", "买牛奶" };

        /// <summary>
        /// Statuses 1, 2, 3 and 1 give all 4, not started 2, in progress 1, done 1, and 1 of 4 done
        /// is 25%; priorities are P1, P2, P3 and none for the second, third, fourth and first
        /// entries of All.
        /// </summary>
        private static void Four()
        {
            DateTime now = DateTime.Now;
            Win.Add(Win.P("买牛奶", "生活", content: "两盒"));
            Win.Add(Win.P("写周报", "工作", 2, 1, now.AddDays(-1), now.AddDays(3), 1, -5, "周五前"));
            Win.Add(Win.P("开会", "工作", 3, 3, now, now.AddDays(-2), 2, 5, "周报评审"));
            Win.Add(Win.P("跑步", "生活", 1, 2, now.AddDays(1), now, 3, 1));
        }

        [Fact]
        public void StartShowsStoredPlansAndTheStatusTabsShowTheirPlans()
        {
            Win w = Win.Start(Four);
            w.WaitCards(All);
            string[] tabs = { "lblALLCount", "lblWKSCount", "lblJXZCount", "lblYWCCount", "lblTodayTodoCount" };
            Assert.Equal(new[] { "全部(4)", "未开始(2)", "进行中(1)", "已完成(1)", "今日待办(1)", "25%" }, w.Texts(tabs.Concat(new[] { "lblDonePer" }).ToArray()));
            // The content label shows the name, a blank line, then the content; priority 1 is
            // shown as "P1".
            Assert.Equal(new[] { "写周报\r\n\r\n周五前", "工作", "P1" }, new[] { "contentLabel", "categoryLabel", "priorityLabel" }.Select(p => w.Ui(() => w.Card(p, "写周报").Text)));
            var shows = new[] { new[] { "跑步", "买牛奶" }, new[] { "写周报" }, new[] { "开会" }, new[] { "跑步" }, All };
            // Tabs 1 to 4 show shows[i - 1] and tab 0 shows shows[4]; all is clicked last so the
            // view ends on every plan, and only the clicked tab is underlined.
            foreach (int i in new[] { 1, 2, 3, 4, 0 })
            {
                w.Click(tabs[i]);
                w.WaitCards(shows[i == 0 ? 4 : i - 1]);
                Assert.Equal(new[] { tabs[i] }, w.Ui(() => tabs.Where(t => w.C<Label>(t).Font.Underline).ToArray()));
            }
            // A tab clicked while the previous tab's cards are still being added shows only its own cards.
            w.Ui(() => { Win.Click(w.C<object>("lblWKSCount")); Win.Click(w.C<object>("lblYWCCount")); });
            w.WaitCards("开会");
            Thread.Sleep(1000);
            Assert.Equal(new[] { "开会" }, w.Cards());
        }

        [Fact]
        public void SortMenuOrdersTheCardsOfAllStatuses()
        {
            Win w = Win.Start(Four);
            w.WaitCards(All);
            // The sorts start from the not-started tab yet list all four plans, so choosing a sort
            // shows every status.
            w.Click("lblWKSCount");
            w.WaitCards("跑步", "买牛奶");
            // Expected orders from Four: status ascending with ties newest first; P1, P2, P3, then
            // none; start time ascending (−1 day, now, +1 day, none); end time ascending (−2 days,
            // now, +3 days, none); edit time descending (+5, +1, 0, −5 minutes); creation time
            // descending.
            foreach (var sort in new[] {
                ("按状态排序", new[] { "跑步", "买牛奶", "写周报", "开会" }), ("按优先级排序", new[] { "写周报", "跑步", "开会", "买牛奶" }),
                ("按开始时间排序", new[] { "写周报", "开会", "跑步", "买牛奶" }), ("按结束时间排序", new[] { "开会", "跑步", "写周报", "买牛奶" }),
                ("按编辑时间排序", new[] { "开会", "跑步", "买牛奶", "写周报" }), ("按新建时间排序", All) })
            {
                // Each menu item's field is its text followed by "ToolStripMenuItem".
                w.Click(sort.Item1 + "ToolStripMenuItem");
                w.WaitCards(sort.Item2);
            }
        }

        [Fact]
        public void SendAddsTheTypedTextAndIgnoresEmptyText()
        {
            Win w = Win.Start();
            // Whitespace-only text adds no plan, as the counts of 1 below show.
            w.Ui(() => w.Keyword.Text = "   ");
            w.Click("btnSend");
            w.Ui(() => w.Keyword.Text = "买菜\r\n土豆两斤");
            w.Click("btnSend");
            w.WaitCards("买菜");
            Assert.Equal(new[] { "", "全部(1)", "未开始(1)" }, w.Texts("txtKeyword", "lblALLCount", "lblWKSCount"));
            // The card title is the first line only, while CONTENT keeps the whole typed text; the
            // box is emptied after sending.
            Assert.Equal("买菜\r\n土豆两斤", Win.Db.Plan.FetchList().Single().CONTENT);
        }

        [Fact]
        public void NewAndEditGoThroughThePlanDialog()
        {
            // The one stored plan's type is the only entry the label combo offers.
            Win w = Win.Start(() => Win.Add(Win.P("旧事", "工作")));
            w.WaitCards("旧事");
            w.BeginClick("btnAdd");
            FrmPlanAdd add = w.Dialog<FrmPlanAdd>();
            w.Press(add, "保存");
            // Saving without a name shows this message and keeps the dialog open.
            FrmMsg msg = w.Dialog<FrmMsg>();
            Assert.Equal("请输入计划名称！", w.Ui(() => Win.MsgText(msg)));
            w.Press(msg, "确定");
            Assert.Equal(new object[] { "工作" }, w.Ui(() => Win.Get<ComboBox>(add, "cmbLabel").Items.Cast<object>().ToArray()));
            w.Ui(() => { Win.Get<TextBox>(add, "txtName").Text = "写报告"; Win.Get<TextBox>(add, "txtContent").Text = "季度总结"; Win.Get<ComboBox>(add, "cmbLabel").Text = "工作"; });
            // Priority index 0 shows as "P1"; status index 1 stores status 2, in progress.
            w.Ui(() => { Win.Get<ComboBox>(add, "cmbPriority").SelectedIndex = 0; Win.Get<ComboBox>(add, "cmbStatus").SelectedIndex = 1; });
            w.Press(add, "保存");
            w.WaitCards("写报告", "旧事");
            Assert.Equal(new[] { "全部(2)", "进行中(1)" }, w.Texts("lblALLCount", "lblJXZCount"));
            Assert.Equal("P1", w.Ui(() => w.Card("priorityLabel", "写报告").Text));

            w.ClickCard("写报告", MouseButtons.Left);
            FrmPlanAdd edit = w.Dialog<FrmPlanAdd>();
            Assert.Equal(new[] { "编辑计划", "写报告", "季度总结", "工作", "进行中" }, w.Ui(() => new[] { edit.Text,
                Win.Get<TextBox>(edit, "txtName").Text, Win.Get<TextBox>(edit, "txtContent").Text, Win.Get<ComboBox>(edit, "cmbLabel").Text, Win.Get<ComboBox>(edit, "cmbStatus").Text }));
            // Status index 2 stores PLANSTATUS 3 (done), so 1 of 2 plans done gives 50%.
            w.Ui(() => { Win.Get<TextBox>(edit, "txtContent").Text = "季度总结已交"; Win.Get<ComboBox>(edit, "cmbStatus").SelectedIndex = 2; });
            w.Press(edit, "保存");
            w.Wait(() => w.Ui(() => w.Card("contentLabel", "写报告").Text).EndsWith("季度总结已交"));
            Assert.Equal(new[] { "全部(2)", "进行中(0)", "已完成(1)", "50%" }, w.Texts("lblALLCount", "lblJXZCount", "lblYWCCount", "lblDonePer"));
            Assert.Equal(3, Win.Stored("写报告").PLANSTATUS);
        }

        [Fact]
        public void DeleteFromTheCardMenuAsksFirst()
        {
            Win w = Win.Start(Four);
            w.WaitCards(All);
            foreach (var del in new[] { ("开会", "Cancel"), ("写周报", "OK") })
            {
                w.ClickCard(del.Item1, MouseButtons.Right);
                // The right click runs through Begin, so wait until it has attached the card menu
                // before choosing Delete from it.
                w.Wait(() => w.Ui(() => w.Card("contentLabel", del.Item1).ContextMenuStrip) == w.C<object>("cmsListViewItem"));
                w.BeginClick("删除ToolStripMenuItem");
                w.Answer("确认删除吗？", del.Item2);
            }
            w.WaitCards("跑步", "开会", "买牛奶");
            Assert.Equal("全部(3)", w.Texts("lblALLCount")[0]);
            // Deletion keeps the row and sets DELETE_FLAG to 1; the cancelled plan stays
            // unflagged.
            Assert.Equal(new[] { "写周报" }, Win.Db.Plan.FetchList().Where(p => p.DELETE_FLAG == 1).Select(p => p.PLANNAME));
        }

        [Fact]
        public void SearchShowsTheMatchingPlansWithTheKeywordMarked()
        {
            Win w = Win.Start(Four);
            w.WaitCards(All);
            // The surrounding spaces are dropped: one plan matches by its name and the other by
            // its content, and the counts cover only matches.
            w.Ui(() => w.Keyword.Text = " 周报 ");
            w.Click("btnQuery");
            w.WaitCards("开会", "写周报");
            Assert.Equal(new[] { "全部(2)", "进行中(1)", "已完成(1)", "50%" }, w.Texts("lblALLCount", "lblJXZCount", "lblYWCCount", "lblDonePer"));
            Assert.Equal("周报", Win.Get<string>(w.Card("contentLabel", "开会"), "_keyword"));
            // A status tab clicked during a search keeps the search filter.
            w.Click("lblYWCCount");
            w.WaitCards("开会");
        }

        [Fact]
        public void LabelPanelFiltersPicksClearsAndTakesTheTypedLabel()
        {
            Win w = Win.Start(Four);
            w.WaitCards(All);
            // Opening clicks the label button and then finds the panel by its control name on the
            // form.
            Func<LabelPanel> open = () => { w.Click("btnLabel"); return w.Ui(() => (LabelPanel)w.Form.Controls["LabelPanel"]); };
            LabelPanel panel = open();
            Func<string[]> labels = () => w.Ui(() => panel.GetPanel().Controls.Cast<Control>().Select(c => c.Text).ToArray());
            Action<string> filter = text => w.Ui(() => Win.Get<TextBox>(panel, "txtkeyword").Text = text);
            Assert.Equal(new[] { "工作", "生活" }, labels());
            filter("工");
            Assert.Equal(new[] { "工作" }, labels());
            // Picking a label filters the cards to that type, shows it as the category and hides
            // the panel.
            w.Ui(() => Win.Click(panel.GetPanel().Controls[0]));
            w.WaitCards("开会", "写周报");
            Assert.Equal(new[] { "工作", "全部(2)" }, w.Texts("lblPredictedCategory", "lblALLCount"));
            Assert.False(w.Ui(() => panel.Visible));

            open();
            Assert.Equal(new[] { "工作", "生活" }, labels());
            // Clear removes the category and brings back every plan.
            w.Ui(() => Win.Click(Win.Get<Button>(panel, "btnClear")));
            w.WaitCards(All);
            Assert.Equal("", w.Texts("lblPredictedCategory")[0]);

            open();
            filter("购物");
            Assert.Empty(labels());
            // With no matching label, the typed filter text becomes the category, which no plan
            // has yet, so all shows 0.
            w.Ui(() => Win.Click(Win.Get<Button>(panel, "btnAsLabel")));
            Assert.Equal(new[] { "购物", "全部(0)" }, w.Texts("lblPredictedCategory", "lblALLCount"));
            w.Ui(() => w.Keyword.Text = "买水果");
            w.Click("btnSend");
            w.WaitCards("买水果");
            // A plan sent while a category is chosen is stored with it.
            Assert.Equal("购物", Win.Stored("买水果").PLANTYPE);
        }

        [Fact]
        public void MoreTileLoadsTheNextPageUntilAllAreShown()
        {
            // addMin i makes 计划45 newest; prio i % 2 + 1 gives even numbers priority 1 and odd
            // numbers priority 2.
            Win w = Win.Start(() => { for (int i = 1; i <= 45; i++) Win.Add(Win.P("计划" + i, prio: i % 2 + 1, addMin: i)); });
            foreach (int shown in new[] { 20, 40, 45 })
            {
                if (shown > 20)
                    w.Ui(() => Win.Click(w.C<Control>("container").Controls["moreLabel"]));
                w.Wait(() => w.Cards().Length == shown && w.MoreTile() == (shown < 45 ? shown + "/45" : null), () => w.Cards().Length + " " + w.MoreTile());
                // Pages hold 20: for 20 shown, Range(26, 20) reversed gives 计划45 down to 计划26, and
                // at 45 the tile is hidden.
                Assert.Equal(Enumerable.Range(46 - shown, shown).Reverse().Select(i => "计划" + i), w.Cards());
            }
            // The next page keeps the chosen order: priority 1 (even numbers) first.
            w.Click("按优先级排序ToolStripMenuItem");
            w.Wait(() => w.MoreTile() == "20/45");
            w.Ui(() => Win.Click(w.C<Control>("container").Controls["moreLabel"]));
            w.Wait(() => w.MoreTile() == "40/45");
            // The stable OrderBy puts the 22 even numbers from 44 down to 2 first, then the odd
            // numbers from 45 down; 40 shown cuts that list after 计划11.
            Assert.Equal(Enumerable.Range(1, 45).Reverse().OrderBy(i => i % 2).Take(40).Select(i => "计划" + i), w.Cards());
        }

        [Fact]
        public void RemindersShowAtTheStartMinuteAndFromTheCardMenu()
        {
            DateTime now = DateTime.Now;
            // The next whole minute, or the one after when fewer than 10 seconds remain, so
            // seeding and startup finish before it comes.
            DateTime at = now.Date.AddHours(now.Hour).AddMinutes(now.Minute + (now.Second > 50 ? 2 : 1));
            // The first plan starts at that minute and ends a minute later; the second has a later
            // ADDTIME, so it is listed first.
            Win w = Win.Start(() => { Win.Add(Win.P("交电费", "生活", start: at, end: at.AddMinutes(1), content: "两百元")); Win.Add(Win.P("取快递", addMin: 1)); });
            w.WaitCards("取快递", "交电费");
            w.ClickCard("取快递", MouseButtons.Right);
            w.BeginClick("提醒ToolStripMenuItem");
            // Matches a reminder owned by this window and named by the plan's ID, since earlier
            // tests' windows can show reminders of their own.
            Func<string, int, FrmRemind> remind = (name, seconds) => { string id = Win.Stored(name).ID.ToString(); return w.Dialog<FrmRemind>(f => f._frmMain == w.Form && f.Name == id, seconds); };
            Assert.Subset(new HashSet<string>(w.LabelsOf(remind("取快递", 30))), new HashSet<string> { "取快递", "未开始" });
            // The reminder thread samples the clock about once a second and may step over a minute's :00, so the end minute is a second chance.
            string[] shown = w.LabelsOf(remind("交电费", 150));
            Assert.Subset(new HashSet<string>(shown), new HashSet<string> { "交电费", "两百元", at.ToString("yyyy-MM-dd HH:mm") });
            // Depending on when the reminder fires, the plan shows either status.
            Assert.Contains(shown, l => l == "进行中" || l == "已完成");
        }

        [Fact]
        public void LoginDialogShowsAWrongPasswordThenLogsIn()
        {
            Win w = Win.Start();
            w.BeginClick("btnLogin");
            FrmLogin login = w.Dialog<FrmLogin>();
            Action<string> tryLogin = password =>
            {
                // Remember is checked so a successful login stores the user with ISREM 1.
                w.Ui(() => { Win.Get<TextBox>(login, "txtUserName").Text = "zhangsan"; Win.Get<TextBox>(login, "txtPassword").Text = password; Win.Get<CheckBox>(login, "chkRemember").Checked = true; });
                w.Press(login, "登录");
            };
            tryLogin("bad");
            FrmMsg msg = w.Dialog<FrmMsg>();
            Assert.Equal("用户名或密码错误！", w.Ui(() => Win.MsgText(msg)));
            w.Press(msg, "确定");
            // The login button's text returning to its idle text means the failed request has
            // finished.
            w.Wait(() => w.Ui(() => Win.Get<Button>(login, "btnLogin").Text) == "登录");
            Assert.False(Global.LoginSuccess);

            tryLogin("123456");
            w.Wait(() => w.Texts("formtitle")[0] == "张三" && w.Ui(() => w.C<Control>("lblplansynctime").Visible));
            Assert.False(w.Ui(() => login.Visible || w.C<Control>("btnLogin").Visible));
            // The close-only tray item becomes available after login.
            Assert.True(w.Ui(() => w.C<ToolStripItem>("仅关闭ToolStripMenuItem").Available));
            User stored = Win.Db.User.Fetch(new User { NAME = "zhangsan" });
            Assert.Equal(new int?[] { 1, 1 }, new[] { stored.ISREM, stored.ISCURR });
            Assert.Equal(Global.TOKEN, stored.BAK1);
        }

        [Fact]
        public void AutoLoginAtStartLogsInAndSyncs()
        {
            // The config must have AUTORUN=1 (the value after the 8-character prefix) for the
            // window to log in on its own.
            Assert.Equal("1", File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.ini")).Single(l => l.StartsWith("AUTORUN=")).Substring(8));
            Win w = Win.StartLoggedIn();
            Assert.True(Global.LoginSuccess);
            Assert.False(w.Ui(() => w.C<Control>("btnLogin").Visible));
            // The cloud-only plan pulled in at startup is stored as synced.
            Assert.Equal(1, Win.Stored(w.Marker).SYNC_FLAG);
        }

        [Fact]
        public void WithoutLoginSyncAndUploadAskForLoginFirst()
        {
            Win w = Win.Start(() => Win.Add(Win.P("待上报")));
            w.WaitCards("待上报");
            w.ClickCard("待上报", MouseButtons.Right);
            // Without a login, both sync and upload open the login dialog with their own title;
            // closing it leaves the plan unsynced.
            foreach (var ask in new[] { ("btnPlanSync", "同步前请先登录"), ("上报ToolStripMenuItem", "上报前请先登录") })
            {
                w.BeginClick(ask.Item1);
                FrmLogin login = w.Dialog<FrmLogin>(f => f.Text == ask.Item2);
                w.Ui(() => login.Close());
                w.Wait(() => w.Ui(() => !login.Visible));
            }
            Assert.Equal(0, Win.Stored("待上报").SYNC_FLAG);
        }

        [Fact]
        public void SyncButtonBringsPlansAddedElsewhere()
        {
            Win w = Win.StartLoggedIn();
            string name = "另一台" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // editMin 0.05 is 3 seconds; the startup sync must finish first so the button click
            // starts a new sync.
            SyncBIZ.SyncPCToCloud("plan", null, new List<Plan> { Win.P(name, editMin: 0.05) });
            w.Wait(() => !Global.Sync_Plan_Doing);
            w.Click("btnPlanSync");
            w.Wait(() => w.Cards().Contains(name));
            Assert.StartsWith("最近同步时间:", w.Texts("lblplansynctime")[0]);
        }

        [Fact]
        public void UploadFromTheCardMenuAndAfterSend()
        {
            Win w = Win.StartLoggedIn(() => { Win.Add(Win.P("待上报")); Win.Add(Win.P("未点的")); });
            w.ClickCard("待上报", MouseButtons.Right);
            w.Click("上报ToolStripMenuItem");
            w.Ui(() => w.Keyword.Text = "发送即上报");
            w.Click("btnSend");
            foreach (string name in new[] { "待上报", "发送即上报" })
                w.Wait(() => Win.Stored(name)?.SYNC_FLAG == 1);
            // The cloud's answer holds the uploaded plans' GUIDs, so plain substring checks tell
            // uploaded plans from the rest.
            string cloud = SyncBIZ.SyncCloudToPC("plan", null);
            Assert.Contains(Win.Stored("待上报").PLANGUID, cloud);
            Assert.Contains(Win.Stored("发送即上报").PLANGUID, cloud);
            Assert.Equal(0, Win.Stored("未点的").SYNC_FLAG);
            Assert.DoesNotContain(Win.Stored("未点的").PLANGUID, cloud);
            // A failed upload after send is told on the window's own thread.
            Global.TOKEN = "过期的口令";
            w.Ui(() => w.Keyword.Text = "上报失败");
            w.Click("btnSend");
            FrmMsg msg = w.Dialog<FrmMsg>();
            // InvokeRequired false means the message form belongs to the UI thread.
            Assert.Equal(new object[] { "上传失败！口令无效", false }, w.Ui(() => new object[] { Win.MsgText(msg), msg.InvokeRequired }));
            w.Press(msg, "确定");
            w.Wait(() => w.Ui(() => !msg.Visible));
        }

        [Fact]
        public void TitleClickOpensTheCloudPageOnlyWhenLoggedIn()
        {
            string dir = Path.Combine(Path.GetTempPath(), "melnerex-open-" + Process.GetCurrentProcess().Id), opened = Path.Combine(dir, "url");
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "xdg-open"), "#!/bin/sh\necho \"$1\" > \"" + opened + ".tmp\" && mv \"" + opened + ".tmp\" \"" + opened + "\"\n");
            Process.Start("chmod", "+x \"" + Path.Combine(dir, "xdg-open") + "\"").WaitForExit();
            Environment.SetEnvironmentVariable("PATH", dir + ":" + Environment.GetEnvironmentVariable("PATH"));
            File.Delete(opened);

            // Clicking the title without a login opens nothing, checked once a logged-in window
            // exists.
            Win.Start().Click("formtitle");
            Win w = Win.StartLoggedIn();
            Assert.False(File.Exists(opened));
            w.Click("formtitle");
            w.Wait(() => File.Exists(opened));
            string url = File.ReadAllText(opened).Trim();
            Assert.StartsWith(Global.website + "/sso?CODE=", url);
            // The page behind the single sign-on link shows the logged-in user's display name.
            Assert.Contains("张三", new WebClient { Encoding = Encoding.UTF8 }.DownloadString(url));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void AboutAndTheTrayMenu()
        {
            Win w = Win.Start();
            // The mask form is visible only while the modal About dialog is open.
            Func<bool> masked = () => w.Ui(() => { Form mask = w.C<Form>("_maskform"); return mask != null && mask.Visible; });
            foreach (string about in new[] { "btnAbout", "toolStripMenuItem1" })
            {
                w.BeginClick(about);
                FrmAbout dialog = w.Dialog<FrmAbout>();
                Assert.True(masked());
                w.Press(dialog, "确定");
                w.Wait(() => !masked());
                Assert.True(w.Ui(() => w.Form.ShowInTaskbar));
                // Close hides the window to the tray: it leaves the taskbar without being
                // disposed.
                w.Click("btnClose");
                Assert.False(w.Ui(() => w.Form.ShowInTaskbar || w.Form.IsDisposed));
            }
            // The tray's main item brings the window back to the taskbar.
            w.Click("menuMain");
            Assert.True(w.Ui(() => w.Form.ShowInTaskbar && w.C<NotifyIcon>("notifyIcon1").Visible));
            Assert.Equal(new[] { true, false }, w.Ui(() => new[] { w.C<ToolStripItem>("menulogout").Available, w.C<ToolStripItem>("仅关闭ToolStripMenuItem").Available }));
        }

        [Fact]
        public void LogoutAsksThenEndsTheProgramAndTheUserIsNoLongerCurrent()
        {
            // Tests.exe runs Win.Main under mono; only logout's Environment.Exit(0) gives code 0,
            // and a child still running after 2 minutes is killed.
            Process child = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Tests.exe") + "\"") { UseShellExecute = false });
            if (!child.WaitForExit(120000))
                child.Kill();
            Assert.Equal(0, child.ExitCode);
            User stored = Win.Db.User.Fetch(new User { NAME = "zhangsan" });
            // After logout the user row is neither current nor remembered, so no current user is
            // found.
            Assert.Equal(new int?[] { 0, 0 }, new[] { stored.ISCURR, stored.ISREM });
            Assert.Null(new UserBIZ().FetchCurrUser());
        }
    }
}
