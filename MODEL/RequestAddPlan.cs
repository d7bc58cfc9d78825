/*
 * Builds an add-plan request from a token and a Plan list, and serializes it whole to JSON through
 * JsonHelper.
 */
using System;
using System.Collections.Generic;
using Model;
using Dornelor;

namespace MODEL
{
    public class RequestAddPlan
    {
        public String TOKEN { get; set; }
        public List<Plan> PlanList { get; set; }

        public string ToJSON()
        {
            return JsonHelper.SerializeObject(this);
        }
    }
}
