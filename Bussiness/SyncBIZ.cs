/*
 * Sends plan data between this client and the cloud over HTTP. Each call posts a JSON request
 * carrying Global.TOKEN to an endpoint under Global.website and returns the raw response text
 * without parsing it.
 */
using System;
using System.Collections.Generic;
using MODEL;
using Dornelor;
using Callano.Json;

namespace Bussiness
{
    public class SyncBIZ
    {
        /// <summary>
        /// 从云端下载（通过http）
        /// </summary>
        /// <param name="datatype"></param>
        /// <param name="fromTime"></param>
        /// <returns></returns>
        public static string SyncCloudToPC(string datatype, DateTime? fromTime)
        {
            string weburl = Global.website + "/api/fetchlist";
            MODEL.RequestFetchList request = new MODEL.RequestFetchList();
            request.TOKEN = Global.TOKEN;
            // A null fromTime sends an empty string; otherwise it sends a second-precision
            // yyyy-MM-dd HH:mm:ss timestamp.
            request.FromTime = fromTime==null? string.Empty:fromTime.ToDateTime().ToString("yyyy-MM-dd HH:mm:ss");
            string posttxt = request.tojson();

            return Dornelor.HttpHelper.PostToURL(weburl, posttxt);
        }

        /// <summary>
        /// 上传到云端（通过http）
        /// </summary>
        /// <param name="datatype"></param>
        /// <param name="fromTime"></param>
        /// <returns></returns>
        public static string SyncPCToCloud(string datatype, DateTime? fromTime, List<Model.Plan> planlist)
        {
            string weburl = Global.website + "/api/addorupdate";
            MODEL.RequestAddPlan request = new MODEL.RequestAddPlan();
            request.TOKEN = Global.TOKEN;
            // The whole list goes out in one request.
            request.PlanList = planlist;
            string posttxt = request.ToJSON();

            return Dornelor.HttpHelper.PostToURL(weburl, posttxt);
        }
    }
}
