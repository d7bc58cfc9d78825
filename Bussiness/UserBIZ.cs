/*
 * Drives login, unlock, logout and token-based web login for the desktop client. Each flow posts
 * credentials or a token to the cloud through HttpLogin and copies the result into Global and the
 * local user row. It then tells the form what to do next, such as button text, navigation or
 * switching screens, through small wrappers. Each wrapper passes a handler to SyncContext.Send,
 * which calls a form method named by a string. The Start*Thd methods run Login, HttpLogin and
 * Unlock on background threads. UserName, Password, TOKEN, APP_AUTO_LOGIN, ISREM and NavigateURL
 * are read by these flows and need setting first.
 */
using System;
using System.Linq;
using Model;
using Dornelor;
using System.Linq.Expressions;
using Callano.Json;

namespace Bussiness
{
    public class UserBIZ:BaseBIZ
    {
        
        public string UserName = string.Empty;
        public string Password = string.Empty;
        /// <summary>
        /// Stored token sent by the token login. On automatic login, Login keeps it as Global.TOKEN
        /// instead of the token in the response.
        /// </summary>
        public string TOKEN = string.Empty;
        /// <summary>
        /// Makes Login and Unlock use the token endpoint instead of name and password.
        /// </summary>
        public bool APP_AUTO_LOGIN = false;
        /// <summary>
        /// Written to the local user row as ISREM on each successful login.
        /// </summary>
        public bool ISREM = false;
        public bool AUTORUN = false;
        /// <summary>
        /// Base address for HttpLogin(); the CODE from the server is added as a query string.
        /// </summary>
        public string NavigateURL = string.Empty;

        #region 通知界面

        /// <summary>
        /// 设置登录按钮文案
        /// </summary>
        /// <param name="txt"></param>
        public void SetLoginbtnText(string txt)
        {
            SyncContext.Send(SetLoginbtnTextHnd, txt);
        }
        public void SetUnlockbtnText(string txt)
        {
            SyncContext.Send(SetUnlockbtnTextHnd, txt);
        }

        /// <summary>
        /// The form method is named only by a string, so renaming SetLoginbtnText on the form
        /// breaks this call without a compile error.
        /// </summary>
        private void SetLoginbtnTextHnd(object o)
        {
            ReflectHelper.MethodInvoke(Form, "SetLoginbtnText", o);
        }

        private void SetUnlockbtnTextHnd(object o)
        {
            ReflectHelper.MethodInvoke(Form, "SetUnlockbtnText", o);
        }


        /// <summary>
        /// 同步云端
        /// </summary>
        private void SyncCloudToPC()
        {
            // Asks the form to run its own SyncCloudToPC; the handler ignores the empty string
            // argument.
            SyncContext.Send(SyncCloudToPCHnd, string.Empty);
        }

        private void SyncCloudToPCHnd(object o)
        {
            ReflectHelper.MethodInvoke(Form, "SyncCloudToPC");
        }
        #endregion

        #region 跳转界面
        /// <summary>
        /// 跳转主界面
        /// </summary>
        public void ToMain()
        {
            SyncContext.Send(ToMainHnd, string.Empty);
        }

        /// <summary>
        /// 跳转主界面（解锁）
        /// </summary>
        public void ToMainWithUnlock()
        {
            SyncContext.Send(ToMainWithUnlockHnd, string.Empty);
        }

        private void ToMainHnd(object o)
        {
            ReflectHelper.MethodInvoke(Form, "ToMain");
        }

        private void ToMainWithUnlockHnd(object o)
        {
            ReflectHelper.MethodInvoke(Form, "ToMainWithUnlock");
        }
        #endregion

        #region 界面操作

        /// <summary>
        /// 加载页面
        /// </summary>
        /// <param name="url"></param>
        public void Navigate(string url)
        {
            SyncContext.Send(NavigateHnd, url);
        }

        private void NavigateHnd(object o)
        {
            ReflectHelper.MethodInvoke(Form, "Navigate",o);
        }
        #endregion

        /// <summary>
        /// 获取当前用户
        /// </summary>
        /// <returns></returns>
        public User FetchCurrUser()
        {
            // When several rows are marked current, the most recently edited one is returned.
            return Callano_DbContext.User.Fetch("select * from user where iscurr=1 order by edittime desc");
        }

        /// <summary>
        /// 退出
        /// </summary>
        public ExecuteResult Logout()
        {
            // Only the local row changes; nothing is sent to the server. Global.user must be set,
            // and exceptions are not caught here, unlike in UpdateUser.
            Global.user.ISCURR = (int)MODEL.YesOrNoEnum.No;
            Global.user.ISREM= (int)MODEL.YesOrNoEnum.No;
            Global.user.PlanSyncMaxTime = DateTime.MinValue;
            Global.user.EDITTIME = DateTime.Now;

            return Callano_DbContext.User.Update(Global.user);
        }

        public ExecuteResult UpdateUser(User user)
        {
            ExecuteResult result = new ExecuteResult();

            try
            {
                // Exceptions become a failed result with the full exception text, so callers check
                // Success instead of catching.
                result = Callano_DbContext.User.Update(user);
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.ResultString = ex.ToString();
                WriteLog("设置异常(06)："+ex.ToString());
            }

            return result;
        }

        #region Http登录
        /// <summary>
        /// http登录
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="app_auto"></param>
        /// <returns></returns>
        public RespLoginJson HttpLogin(string username, string password, bool app_auto)
        {
            // app_auto picks the loginbytoken endpoint, which sends only a token, e.g. true posts
            // to website + "/api/loginbytoken".
            string weburl = Global.website + "/api/"+ ( app_auto ? "loginbytoken" : "login");

            string posttxt = string.Empty;
            if (app_auto)
            {
                MODEL.TokenJson t_json = new MODEL.TokenJson();
                // Uses this instance's TOKEN field, not Global.TOKEN.
                t_json.TOKEN = TOKEN;
                posttxt = t_json.tojson();
            }
            else
            {
                LoginJson l_json = new LoginJson();
                l_json.Name = username;
                l_json.Password = password;
                posttxt = l_json.tojson();
            }

            string returncontent = HttpHelper.PostToURL(weburl, posttxt);
            // Callers read Result, ErrorString and the returned fields from this object.
            return RespLoginJson.ToObj(returncontent);
        }

        public void HttpLogin()
        {
            try
            {
                // With app_auto true the name and password are not sent; only the TOKEN field goes
                // out. Global.user must be set, or the catch below reports code 04.
                RespLoginJson resp = HttpLogin(Global.user.NAME,Global.user.PASWD,true);
                if (resp.Result)
                {
                    // The CODE from the login response is appended as a query parameter, and the
                    // form loads that page.
                    Navigate(NavigateURL + "?CODE=" + resp.CODE);
                }
                else
                {
                    WriteLog("登录异常(05)："+resp.ErrorString);
                    Toast("登录云端时" + resp.ErrorString);
                }
                
            }
            catch (Exception ex)
            {
                WriteLog("登录异常(04)："+ex.ToString());
                Toast("登录异常！异常码：04！");
            }
        }
        #endregion

        #region 解锁
        public void Unlock()
        {
            try
            {
                #region 1.http登录
                SetUnlockbtnText("解锁中...");
                //3.http方式登录
                RespLoginJson json = HttpLogin(UserName, Password, APP_AUTO_LOGIN);
                // On success the globals take the name, password and token from the server, and
                // the stored password in the local row is replaced.
                if (json.Result)
                {
                    Global.LoginUserName = json.UserName;
                    Global.LoginPassWord = json.Password;
                    Global.TOKEN = json.TOKEN;

                    // Global.user must already be set; if it is null, the exception lands in the
                    // catch below with code 03.
                    Global.user.PASWD = json.Password;
                    Global.user.EDITTIME = DateTime.Now;
                    ExecuteResult excResult = Callano_DbContext.User.Update(Global.user);

                    if (!excResult.Success )
                    {
                        WriteLog("解锁异常(03)："+excResult.ResultString);
                        Toast("解锁异常！异常码：03！");
                    }
                    else
                    {
                        // The form switches screens only after the local row has saved.
                        ToMainWithUnlock();
                    }

                    
                }
                else
                {
                    WriteLog("解锁异常(02)："+json.ErrorString);
                    // Errors are told apart by searching the server's message text, so a message
                    // mentioning the user name shows the wrong-password toast.
                    if (json.ErrorString.IndexOf("用户名") > -1)
                    {
                        Toast("密码错误！");
                    }
                    else
                    {
                        Toast("解锁异常！异常码：02！");
                    }
                }
                
                #endregion
            }
            catch (Exception ex)
            {
                WriteLog("解锁异常(03)："+ex.ToString());
                Toast("解锁异常！异常码：03！");
            }
            // Runs on every path, including after exceptions, so the button always leaves its busy
            // label.
            SetUnlockbtnText("解锁");
        }

        #endregion

        /// <summary>
        /// 登录
        /// </summary>
        public void Login()
        {

            try
            {
                SetLoginbtnText("登录中...");
                //3.http方式登录
                RespLoginJson json=HttpLogin(UserName, Password, APP_AUTO_LOGIN);
                if (json.Result)
                {
                    Global.LoginUserName = json.UserName;
                    Global.UserName = json.CnUserName;
                    // On automatic login the stored TOKEN is kept; otherwise the token from the
                    // response is used.
                    Global.TOKEN = APP_AUTO_LOGIN ? TOKEN : json.TOKEN;
                    Global.LoginSuccess = true;

                    User LocalUser = null;
                    //第一次登录
                    if (Global.user == null)
                    {
                        // With no user loaded, the local row is looked up by login name; otherwise
                        // the loaded row is reused.
                        LocalUser = Callano_DbContext.User.Fetch(new User { NAME = Global.LoginUserName });
                    }
                    else
                    {
                        LocalUser = Global.user;
                    }
                    
                    if (LocalUser == null)
                    {
                        #region 不存在则插入
                        LocalUser = new User();
                        LocalUser.NAME = Global.LoginUserName;
                        LocalUser.CNNAME = Global.UserName;
                        // A new row gets TX_PLAN and TX_EVENT set to 1, AUTOSYNC on and ISCURR
                        // set, with the token stored in BAK1.
                        LocalUser.TX_PLAN = 1;
                        LocalUser.TX_EVENT = 1;
                        LocalUser.ISREM = ISREM ? (int)MODEL.YesOrNoEnum.Yes : (int)MODEL.YesOrNoEnum.No;
                        LocalUser.ISCURR = (int)MODEL.YesOrNoEnum.Yes;
                        LocalUser.AUTOSYNC = (int)MODEL.YesOrNoEnum.Yes;
                        LocalUser.BAK1 = Global.TOKEN;
                        LocalUser.EDITTIME = DateTime.Now;
                        ExecuteResult excResult = Callano_DbContext.User.Insert(LocalUser);

                        if (!excResult.Success)
                        {
                            WriteLog("登录异常(01)："+excResult.ResultString);
                            Toast("登录异常！异常码：01！");
                        }
                        else 
                        {
                            // The new ID from the insert is copied back before the row becomes
                            // Global.user. On a failed insert Global.user stays null, so the sync
                            // and main-screen step below is skipped.
                            LocalUser.ID = excResult.ID;  

                            Global.user = LocalUser;
                        }
                        #endregion
                    }
                    else
                    {
                        LocalUser.CNNAME = Global.UserName;
                        LocalUser.ISREM = ISREM ? (int)MODEL.YesOrNoEnum.Yes : (int)MODEL.YesOrNoEnum.No;
                        LocalUser.ISCURR = (int)MODEL.YesOrNoEnum.Yes;
                        LocalUser.BAK1 = Global.TOKEN;
                        LocalUser.EDITTIME = DateTime.Now;
                        ExecuteResult excResult=Callano_DbContext.User.Update(LocalUser);
                        if (!excResult.Success)
                        {
                            WriteLog("登录异常(03)："+excResult.ResultString);
                            Toast("登录异常！异常码：03！");
                        }

                        // Global.user is set even when the update failed, so the flow still goes
                        // on to the main screen after the toast.
                        Global.user = LocalUser;
                    }
                    // Cloud sync is requested from the form before switching to the main screen.
                    if (Global.user != null)
                    {
                        SyncCloudToPC();
                        ToMain();
                    }
                }
                else
                {
                    WriteLog("登录异常(02)："+json.ErrorString);
                    string APP_AUTO_LOGIN_TEXT = APP_AUTO_LOGIN ? "自动登录时" : "";
                    // The server message is matched by substring to choose the toast. Any other
                    // failure is reported as a connection problem, together with the server's
                    // text.
                    if (json.ErrorString.IndexOf("用户名或密码错误")>-1)
                    {
                        Toast(APP_AUTO_LOGIN_TEXT + "用户名或密码错误！");
                    }
                    else
                    {
                        Toast( APP_AUTO_LOGIN_TEXT + "未能连接到云端！\r\n" + json.ErrorString);
                    }
                }


            }
            catch (Exception ex)
            
            {
                WriteLog("登录异常(03)："+ex.ToString());
                Toast("未能连接到服务！");
            }
            // Restores the button label on every path.
            SetLoginbtnText("登录");
        }

        /// <summary>
        /// 异步登录
        /// </summary>
        public void StartLoginThd()
        {
            // Login waits on HTTP and database calls, so it runs on a background thread that does
            // not keep the process alive.
            System.Threading.Thread Thd = new System.Threading.Thread(Login);
            Thd.Priority = System.Threading.ThreadPriority.Normal;
            Thd.IsBackground = true;
            Thd.Start();            
        }

        public void StartHttpLoginThd()
        {
            // Runs the token-only HttpLogin() overload, which ends by asking the form to load
            // NavigateURL.
            System.Threading.Thread Thd = new System.Threading.Thread(HttpLogin);
            Thd.Priority = System.Threading.ThreadPriority.Normal;
            Thd.IsBackground = true;
            Thd.Start();
        }

        /// <summary>
        /// 异步解锁
        /// </summary>
        public void StartUnlockThd()
        {
            // Unlock runs here the same way as Login, resetting its own button text when done.
            System.Threading.Thread Thd = new System.Threading.Thread(Unlock);
            Thd.Priority = System.Threading.ThreadPriority.Normal;
            Thd.IsBackground = true;
            Thd.Start();
        }
    }
}
