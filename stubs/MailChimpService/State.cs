// Stand-in for the mailing-list service: the state it keeps in memory.
using System;
using System.Collections.Generic;

namespace MailChimpService
{
    /// <summary>A list with its members, merge vars (tag → name) and interest groupings.</summary>
    public class MailList
    {
        public string Id;
        public int WebId;
        public string Name;
        public DateTime Created = DateTime.Now;
        public List<Member> Members = new List<Member>();
        public Dictionary<string, string> MergeVars = new Dictionary<string, string> { { "EMAIL", "Email Address" } };
        public List<Grouping> Groupings = new List<Grouping>();
    }

    /// <summary>
    /// A member; Status is subscribed, unsubscribed, cleaned or pending. Groups: grouping id →
    /// the names of its groups the member is in.
    /// </summary>
    public class Member
    {
        public string Id;
        public string Email;
        public string Status = "subscribed";
        public string Reason = string.Empty;
        public string ReasonText = string.Empty;
        public Dictionary<string, string> Merges = new Dictionary<string, string>();
        public Dictionary<int, List<string>> Groups = new Dictionary<int, List<string>>();
    }

    /// <summary>An interest grouping: form_field (checkboxes, radio, …) and its group names.</summary>
    public class Grouping
    {
        public int Id;
        public string Name;
        public string FormField = "checkboxes";
        public List<string> Groups = new List<string>();
    }

    /// <summary>One thing that happened to a sent campaign for one address.</summary>
    public class Activity
    {
        public string Email;
        public string Action;
        public DateTime Time;
        public string Url = string.Empty;
        public string Ip = string.Empty;
        public string Message = string.Empty;
    }

    /// <summary>A campaign sent (or not) to the subscribed members of a list.</summary>
    public class Campaign
    {
        public string Id;
        public string Title;
        public string ListId;
        public string Status = "save";
        public DateTime SendTime;
        public List<string> Recipients = new List<string>();
        public List<Activity> Activities = new List<Activity>();
    }

    /// <summary>Everything the service holds; callers lock it while they read or change it.</summary>
    public class ServiceState
    {
        public List<MailList> Lists = new List<MailList>();
        public List<Campaign> Campaigns = new List<Campaign>();
        private int _next = 1;

        public string NewId(string prefix)
        {
            return prefix + (_next++).ToString("x6");
        }

        public MailList AddList(string name)
        {
            var list = new MailList { Id = NewId("l"), WebId = _next, Name = name };
            Lists.Add(list);
            return list;
        }

        public Member AddMember(MailList list, string email, string status)
        {
            var member = new Member { Id = NewId("m"), Email = email, Status = status };
            member.Merges["EMAIL"] = email;
            list.Members.Add(member);
            return member;
        }

        /// <summary>Sends a campaign to the list's subscribed members now.</summary>
        public Campaign Send(MailList list, string title)
        {
            var campaign = new Campaign { Id = NewId("c"), Title = title, ListId = list.Id, Status = "sent", SendTime = DateTime.Now };
            foreach (var m in list.Members)
                if (m.Status == "subscribed")
                {
                    campaign.Recipients.Add(m.Email);
                    campaign.Activities.Add(new Activity { Email = m.Email, Action = "sent", Time = campaign.SendTime });
                }
            Campaigns.Add(campaign);
            return campaign;
        }
    }
}
