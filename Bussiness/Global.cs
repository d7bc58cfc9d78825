/*
 * Holds static state shared by the UI and the business classes: the current user, the cloud
 * address read from config.ini when the class is first used, login details, the unfinished plans
 * watched for reminders, and flags for cache refresh and plan sync in progress. Nothing here is
 * locked, and the sync threads set IsUpdateCache and Sync_Plan_Doing directly.
 */
using System;
using System.Collections.Generic;
using Dornelor;
using Model;

namespace Bussiness
{
    /// <summary>
    /// 界面与业务类共用的全局状态
    /// </summary>
    public static class Global
    {
        /// <summary>
        /// 当前用户
        /// </summary>
        public static User user;

        /// <summary>
        /// 云端地址,取自程序目录下config.ini的[服务参数]WEBSITE
        /// </summary>
        public static string website = ReadWebsite();

        public static string TOKEN = string.Empty;
        public static string LoginUserName = string.Empty;
        public static string LoginPassWord = string.Empty;
        public static string UserName = string.Empty;
        public static bool LoginSuccess = false;

        /// <summary>
        /// 提醒线程监视的计划
        /// </summary>
        public static List<Plan> TodoPlanList = new List<Plan>();

        /// <summary>
        /// 是否需要刷新提醒缓存
        /// </summary>
        public static bool IsUpdateCache = false;

        /// <summary>
        /// 是否正在同步计划
        /// </summary>
        public static bool Sync_Plan_Doing = false;

        private static string ReadWebsite()
        {
            string website = string.Empty;
            // If the file, the section or the key is missing, IniReadValue leaves the value
            // unchanged, so website stays empty.
            new FileINIHelper(AppDomain.CurrentDomain.BaseDirectory + "config.ini").IniReadValue("服务参数", "WEBSITE", ref website);
            return website;
        }
    }
}
