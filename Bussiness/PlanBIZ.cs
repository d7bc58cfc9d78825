/*
 * Manages to-do plans in the local Plan table. It provides filtered counts and paged lists for the
 * UI, the labels in use, and the unfinished plans for the reminder thread. It also creates and
 * soft-deletes plans and syncs them with the cloud in both directions. Queries share one filter
 * builder, which drops deleted rows and fills the parameter table. Local changes set SYNC_FLAG to
 * 0 so that upload picks them up, and rows pulled down get 1. Both sync directions run on
 * background threads, clear Global.Sync_Plan_Doing when they finish, and report problems through
 * WriteLog and Toast.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Callano.Json;
using Dornelor;
using Model;
using MODEL;

namespace Bussiness
{
    /// <summary>
    /// 计划(待办)业务
    /// </summary>
    public class PlanBIZ : BaseBIZ
    {
        /// <summary>
        /// 未删除
        /// </summary>
        private const string NotDeleted = "(DELETE_FLAG is null or DELETE_FLAG=0)";

        /// <summary>
        /// 今日待办:未完成,且开始或结束时间在今天
        /// </summary>
        private const string TodayTodo = "(PLANSTATUS is null or PLANSTATUS<>3) and (substr(STARTTIME,1,10)=@today or substr(ENDTIME,1,10)=@today)";

        /// <summary>
        /// 排序:0添加时间 1状态 2优先级 3开始时间 4结束时间 5编辑时间,未填的排在最后
        /// </summary>
        private static readonly string[] OrderClauses =
        {
            "ADDTIME desc", "PLANSTATUS asc", "PRIORIRY_CODE is null, PRIORIRY_CODE asc",
            "ifnull(STARTTIME,'')='', STARTTIME asc", "ifnull(ENDTIME,'')='', ENDTIME asc", "EDITTIME desc"
        };

        /// <summary>
        /// 关键字(名称与内容)与标签的查询条件
        /// </summary>
        private string BuildFilter(string keyword, string labelCategory, NHashtable ht)
        {
            // Every filter starts from NotDeleted, so soft-deleted rows stay out of counts and
            // lists.
            string where = NotDeleted;
            if (!string.IsNullOrEmpty(keyword))
            {
                where += " and (PLANNAME like @keyword or CONTENT like @keyword)";
                // Wildcards wrap the keyword for a contains match; e.g. "buy" becomes "%buy%". The
                // value is bound as a parameter, not pasted into the SQL.
                ht.Add("keyword", "%" + keyword + "%");
            }
            if (!string.IsNullOrEmpty(labelCategory))
            {
                where += " and PLANTYPE=@label";
                ht.Add("label", labelCategory);
            }
            // Added on every call so any query that embeds TodayTodo can bind @today. The
            // yyyy-MM-dd string is compared with the first 10 characters of STARTTIME and ENDTIME,
            // so stored times must begin in that format.
            ht.Add("today", DateTime.Now.ToString("yyyy-MM-dd"));
            return where;
        }

        /// <summary>
        /// 各状态数量与今日待办数量
        /// </summary>
        public PlanCount FetchCount(string keyword, string labelCategory)
        {
            NHashtable ht = new NHashtable();
            // One pass computes all counts with conditional sums. TodayTodo sits inside a CASE
            // condition, so its @today comes from the same parameter table.
            string sql = "select count(*) as RecordCount,"
                + " sum(case when PLANSTATUS=1 then 1 else 0 end) as NoStartCount,"
                + " sum(case when PLANSTATUS=2 then 1 else 0 end) as GoingCount,"
                + " sum(case when PLANSTATUS=3 then 1 else 0 end) as DoneCount,"
                + " sum(case when " + TodayTodo + " then 1 else 0 end) as TodayTodoCount"
                + " from Plan where " + BuildFilter(keyword, labelCategory, ht);
            // An aggregate query without GROUP BY returns exactly one row, so Rows[0] exists even
            // when nothing matches. The sums are then NULL and read as DBNull, which ToInt turns
            // into 0.
            DataRow dr = Callano_DbContext.Plan.FetchDataTable(sql, ht).Rows[0];
            return new PlanCount
            {
                RecordCount = dr["RecordCount"].ToInt(),
                NoStartCount = dr["NoStartCount"].ToInt(),
                GoingCount = dr["GoingCount"].ToInt(),
                DoneCount = dr["DoneCount"].ToInt(),
                TodayTodoCount = dr["TodayTodoCount"].ToInt()
            };
        }

        /// <summary>
        /// 分页查询待办
        /// </summary>
        /// <param name="pageIndex">页码,从0开始</param>
        /// <param name="status">0全部 1未开始 2进行中 3已完成 4今日待办</param>
        /// <param name="orderType">见OrderClauses</param>
        public List<Plan> FetchToDoList(string keyword, string labelCategory, int pageIndex, int pageSize, int status, int orderType)
        {
            NHashtable ht = new NHashtable();
            string sql = "select * from Plan where " + BuildFilter(keyword, labelCategory, ht);
            // Statuses 1 to 3 filter on PLANSTATUS. Status 0, or any value other than 1 to 4, adds
            // no status filter.
            if (status >= 1 && status <= 3)
            {
                sql += " and PLANSTATUS=@status";
                ht.Add("status", status);
            }
            else if (status == 4)
            {
                // Today's to-do reuses the shared condition, bound to the @today that BuildFilter
                // added.
                sql += " and " + TodayTodo;
            }
            // ID desc breaks ties, so rows with equal sort keys keep one order across pages.
            // orderType indexes OrderClauses directly, so it must be 0 to 5.
            sql += " order by " + OrderClauses[orderType] + ", ID desc limit @pageSize offset @offset";
            ht.Add("pageSize", pageSize);
            // Number of rows to skip; e.g. pageIndex 2 with pageSize 20 skips 40 rows and returns
            // rows 41 to 60.
            ht.Add("offset", pageIndex * pageSize);
            return Callano_DbContext.Plan.FetchList(sql, ht);
        }

        /// <summary>
        /// 在用的标签
        /// </summary>
        public List<string> FetchLabelCategoryList()
        {
            // PLANTYPE<>'' drops empty labels. Rows with a NULL PLANTYPE also drop out, because a
            // comparison with NULL is not true.
            DataTable dt = Callano_DbContext.Plan.FetchDataTable("select distinct PLANTYPE from Plan where " + NotDeleted + " and PLANTYPE<>'' order by PLANTYPE");
            return dt.Rows.Cast<DataRow>().Select(dr => dr["PLANTYPE"].ToString()).ToList();
        }

        /// <summary>
        /// 提醒线程监视的计划(未完成)
        /// </summary>
        public List<Plan> FetchTodoList()
        {
            // Unlike the today filter, this keeps every unfinished plan whatever its dates; a row
            // with no status counts as unfinished.
            return Callano_DbContext.Plan.FetchList("select * from Plan where " + NotDeleted + " and (PLANSTATUS is null or PLANSTATUS<>3)");
        }

        /// <summary>
        /// 由输入的文字新建一个未开始的待办,名称取第一行
        /// </summary>
        public ExecuteResult InsertTODO(string content, string labelCategory)
        {
            Plan plan = new Plan();
            plan.PLANGUID = Guid.NewGuid().ToString();
            // The name is the first non-empty line, trimmed; e.g. "\r\nBuy milk\r\nat 5" gives
            // "Buy milk". Empty content, or content made only of line breaks, leaves no element,
            // and the index throws.
            plan.PLANNAME = content.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)[0].Trim();
            plan.CONTENT = content;
            plan.PLANTYPE = labelCategory;
            plan.PLANSTATUS = Plan.Status.NotStart.ToInt();
            // SYNC_FLAG 0 marks the new row for the next upload of all plans.
            plan.SYNC_FLAG = 0;
            plan.DELETE_FLAG = 0;
            plan.ADDTIME = DateTime.Now;
            // EDITTIME starts equal to ADDTIME. The download compares EDITTIME values to decide
            // whether the cloud copy overwrites the local one.
            plan.EDITTIME = plan.ADDTIME;
            return Callano_DbContext.Plan.Insert(plan);
        }

        /// <summary>
        /// 删除:保留记录,标记为已删除、未上传,以便上传时告知云端
        /// </summary>
        public ExecuteResult Delete(int id)
        {
            // A missing id comes back as a failed ExecuteResult, not an exception.
            Plan plan = Callano_DbContext.Plan.Fetch(id);
            if (plan == null)
            {
                return new ExecuteResult { Success = false, ResultString = "计划不存在！" };
            }
            // The row stays in the table. NotDeleted hides it from the UI queries, while SYNC_FLAG
            // 0 lets the upload select it.
            plan.DELETE_FLAG = 1;
            plan.SYNC_FLAG = 0;
            plan.EDITTIME = DateTime.Now;
            return Callano_DbContext.Plan.Update(plan);
        }

        /// <summary>
        /// 异步从云端同步到本地
        /// </summary>
        public void StartSyncCloudToPCTHD()
        {
            // Returns at once; the outcome reaches the user only through the log, Toast and the
            // form callbacks.
            StartThread(SyncCloudToPC);
        }

        /// <summary>
        /// 异步上传到云端,planID为0时上传所有未上传的计划
        /// </summary>
        public void StartSyncPCToCloudTHD(int planID)
        {
            // planID is captured by the lambda and read on the worker thread.
            StartThread(() => SyncPCToCloud(planID));
        }

        private static void StartThread(System.Threading.ThreadStart start)
        {
            System.Threading.Thread Thd = new System.Threading.Thread(start);
            Thd.Priority = System.Threading.ThreadPriority.Normal;
            // A background thread does not keep the process alive, so closing the program can stop
            // a sync partway through.
            Thd.IsBackground = true;
            Thd.Start();
        }

        /// <summary>
        /// 从云端拉取最近同步时间之后编辑的计划,按PLANGUID合并到本地
        /// </summary>
        private void SyncCloudToPC()
        {
            try
            {
                // Asks the cloud for plan changes made after the user's stored PlanSyncMaxTime.
                RespFetchPlanJson json = RespFetchPlanJson.ToObj(SyncBIZ.SyncCloudToPC("plan", Global.user.PlanSyncMaxTime));
                if (json.Result)
                {
                    DateTime maxTime = Global.user.PlanSyncMaxTime.ToDateTime();
                    // A null list is treated as empty, so maxTime and the user row are still
                    // saved.
                    foreach (Plan cloudPlan in json.PlanList ?? new List<Plan>())
                    {
                        // Local and cloud rows are matched by PLANGUID, not by ID.
                        Plan localPlan = Callano_DbContext.Plan.Fetch(new Plan { PLANGUID = cloudPlan.PLANGUID });
                        // Rows written from the cloud count as already uploaded.
                        cloudPlan.SYNC_FLAG = 1;
                        if (localPlan == null)
                        {
                            // The cloud's ID value is cleared and the plan is inserted as a new
                            // local row.
                            cloudPlan.ID = 0;
                            Callano_DbContext.Plan.Insert(cloudPlan);
                        }
                        else if (localPlan.SYNC_FLAG == 1 || localPlan.EDITTIME.ToDateTime() <= cloudPlan.EDITTIME.ToDateTime())
                        {
                            // This branch runs when the local copy has no pending upload or was
                            // edited no later than the cloud copy. E.g. a local edit at 10:00 that
                            // is not yet uploaded beats a cloud edit at 09:00 and is left for the
                            // next upload.
                            cloudPlan.ID = localPlan.ID;
                            Callano_DbContext.Plan.Update(cloudPlan);
                        }
                        // maxTime follows the newest EDITTIME seen, including rows that were
                        // skipped, so the next pull starts after it.
                        if (cloudPlan.EDITTIME.ToDateTime() > maxTime)
                        {
                            maxTime = cloudPlan.EDITTIME.ToDateTime();
                        }
                    }
                    // Saved only after a successful pull, so a failed or thrown pull tries again
                    // from the old time.
                    Global.user.PlanSyncMaxTime = maxTime;
                    Callano_DbContext.User.Update(Global.user);
                    // Signals the reminder side to reload its cached plans.
                    Global.IsUpdateCache = true;
                }
                else
                {
                    WriteLog("同步异常(11)：" + json.ErrorString);
                    Toast("同步失败！" + json.ErrorString);
                }
            }
            catch (Exception ex)
            {
                WriteLog("同步异常(12)：" + ex.ToString());
                Toast("同步异常！异常码：12！");
            }
            // Reached after success, a reported failure or a caught exception. It frees the sync
            // flag, resets the sync button text and reloads the list.
            Global.Sync_Plan_Doing = false;
            CallForm("SetbtnplansyncText", "   同步");
            CallForm("LoadToDoList", 0);
        }

        /// <summary>
        /// 上传计划,云端确认的标记为已上传
        /// </summary>
        private void SyncPCToCloud(int planID)
        {
            try
            {
                // planID 0 selects every row not yet uploaded, deleted ones included, so deletions
                // also reach the cloud.
                List<Plan> planList = planID == 0
                    ? Callano_DbContext.Plan.FetchList("select * from Plan where SYNC_FLAG is null or SYNC_FLAG=0")
                    : new List<Plan> { Callano_DbContext.Plan.Fetch(planID) };
                RespAddPlan resp = RespAddPlan.ToObj(SyncBIZ.SyncPCToCloud("plan", null, planList));
                if (resp.Result)
                {
                    // Only plans whose PLANGUID the cloud lists as successful are marked. The
                    // others keep SYNC_FLAG 0 and are sent again on the next upload of all plans.
                    foreach (Plan plan in planList.Where(p => resp.SuccGUIDList != null && resp.SuccGUIDList.Contains(p.PLANGUID)))
                    {
                        plan.SYNC_FLAG = 1;
                        Callano_DbContext.Plan.Update(plan);
                    }
                }
                else
                {
                    WriteLog("上传异常(13)：" + resp.ErrorString);
                    Toast("上传失败！" + resp.ErrorString);
                }
            }
            catch (Exception ex)
            {
                WriteLog("上传异常(14)：" + ex.ToString());
                Toast("上传异常！异常码：14！");
            }
            // Cleared after success, failure or a caught exception, as in the download. Unlike the
            // download, this method makes no form callback.
            Global.Sync_Plan_Doing = false;
        }
    }
}
