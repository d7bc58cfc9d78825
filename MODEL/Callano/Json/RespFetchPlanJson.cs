/*
 * Holds a reply carrying a list of Plan records, a success flag and error text, and builds one
 * from a JSON string through Dornelor.JsonHelper.
 */
using System.Collections.Generic;
using Model;
using Dornelor;

namespace Callano.Json
{
    public class RespFetchPlanJson
    {
        private List<Plan> _PlanList;
        public List<Plan> PlanList
        {
            get { return _PlanList;}
            set { _PlanList = value; }
        }

        /// <summary>
        /// Starts false, before any value is deserialized into it.
        /// </summary>
        private bool _result = false;
        public bool Result
        {
            get { return _result; }
            set { _result = value; }
        }

        private string _errorString = null;
        public string ErrorString
        {
            get { return _errorString; }
            set { _errorString = value; }
        }
         
        public static RespFetchPlanJson ToObj(string json)
        {
            return Dornelor.JsonHelper.DeserializeJsonToObject<RespFetchPlanJson>(json);
        }
    }
}
