/*
 * Bundles a code, a product identifier, a user number and a Version together. ProductIdentifier
 * has a private setter, so only this class can set it after construction.
 */
using System;

namespace SBO.AddonLogic
{
    public class EulaVersion
    {
        public string Code { get; set; }
        public string ProductIdentifier { get; private set; }
        public int User { get; set; }
        public Version Version { get; set; }

        public EulaVersion(string code, string productIdentifier, int user, Version version)
        {
            Code = code;
            ProductIdentifier = productIdentifier;
            User = user;
            Version = version;
        }
    }
}
