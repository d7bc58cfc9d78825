/*
 * Holds a reply carrying a list of Events records, a success flag and error text, and builds one
 * from a JSON string through Dornelor.JsonHelper, the same way the plan reply type does.
 */
using System.Collections.Generic;
using Model;
using Dornelor;

namespace MODEL
{
    public class RespFetchEventJson
    {
        /// <summary>
        /// Null until set, so callers should check it before iterating.
        /// </summary>
        private List<Events> _EventList;
        public List<Events> EventList
        {
            get { return _EventList; }
            set { _EventList = value;}
        }

        private bool _result = false ;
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

        public static RespFetchEventJson ToObj(string json)
        {
            return Dornelor.JsonHelper.DeserializeJsonToObject<RespFetchEventJson>(json);
        }
    }
}
