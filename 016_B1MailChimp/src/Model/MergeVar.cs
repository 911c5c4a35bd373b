/*
 * Pairs a merge variable's name with its tag in two public fields that can still be changed.
 */
using System;

namespace B1MailChimp.Model
{
    public class MergeVar
    {
        public String Name;
        public String Tag;

        public MergeVar(string name, string tag)
        {
            this.Name = name;
            this.Tag = tag;
        }
    }
}
