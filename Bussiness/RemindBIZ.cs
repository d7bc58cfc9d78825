using System;
using Model;
using Dornelor;
using System.Linq.Expressions;

namespace Bussiness
{
    public class RemindBIZ:BaseBIZ
    {
        public PlanBIZ PlanBIZ = new PlanBIZ();

        /// <summary>
        /// 上次检查提醒的分钟
        /// </summary>
        private string LastTime = string.Empty;

        /// <summary>
        /// 开始监视对象
        /// </summary>
        public void Start()
        {
            // A background thread, so it does not keep the process running once the foreground
            // threads end.
            System.Threading.Thread Thd = new System.Threading.Thread(Remind);
            Thd.Priority = System.Threading.ThreadPriority.Normal;
            Thd.IsBackground = true;
            Thd.Start();

            Global.TodoPlanList = PlanBIZ.FetchTodoList();
        }

        /// <summary>
        /// 监视过程
        /// </summary>
        private void Remind()
        {
            while (true)
            {

                if (Global.IsUpdateCache)
                {
                    // The reload happens before the minute check, so a refreshed list is used in
                    // the same pass.
                    Global.TodoPlanList = PlanBIZ.FetchTodoList();
                    Global.IsUpdateCache = false;
                }

                
                // 按分钟比较，每分钟只检查一次：循环一次超过一秒也不会错过整分
                string CurrTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm") + ":00";
                // The minute key has its seconds fixed at :00, so 10:15:07 and 10:15:59 give the
                // same key and the plans are checked once per minute.
                if (CurrTime == LastTime)
                {
                    System.Threading.Thread.Sleep(1000);
                    continue;
                }
                LastTime = CurrTime;

                foreach (Plan plan in Global.TodoPlanList)
                {
                    string STARTTIME = plan.STARTTIME.ToDateTime().ToString("yyyy-MM-dd HH:mm") + ":00";
                    string ENDTIME = plan.ENDTIME.ToDateTime().ToString("yyyy-MM-dd HH:mm") + ":00";

                    // A plan that starts and ends in the same minute gets one reminder marked
                    // NotStart. Otherwise the start minute and the end minute each give their own
                    // reminder, marked Doing and Over.
                    if (STARTTIME == ENDTIME && STARTTIME == CurrTime)
                    {
                        // PLANSTATUS is set only on the cached object; nothing here saves it.
                        plan.PLANSTATUS = Plan.Status.NotStart.ToInt();
                        #region 单一计划
                        ShowRemindPlan(plan);
                        #endregion
                        
                    }
                    else
                    {
                        if (STARTTIME == CurrTime)
                        {
                            plan.PLANSTATUS = Plan.Status.Doing.ToInt();
                            #region 单一计划
                            ShowRemindPlan(plan);
                            #endregion
                        }
                        if (ENDTIME == CurrTime)
                        {
                            plan.PLANSTATUS = Plan.Status.Over.ToInt();
                            #region 单一计划
                            ShowRemindPlan(plan);
                            #endregion
                        }
                    }
                    
                }


                System.Threading.Thread.Sleep(1000);

            }
        }

        /// <summary>
        /// 显示提醒
        /// </summary>
        /// <param name="plan"></param>
        private void ShowRemindPlan(Plan plan)
        {
            // With no form the reminder is dropped. Otherwise the handler is passed to
            // SyncContext.Send.
            if (Form == null)
            {
                return;
            }
            else SyncContext.Send(ShowRemindPlanHND, plan);
        }

        /// <summary>
        /// 显示提醒处理
        /// </summary>
        /// <param name="o"></param>
        private void ShowRemindPlanHND(object o)
        {
            // The form method is named only by this string, so renaming it on the form breaks the
            // call without a compile error.
            Dornelor.ReflectHelper.MethodInvoke(Form, "ShowRemindPlan", o);
        }
    }
}
