// Stand-in for the licence library SBOLicense. It validates nothing: no licence can be decrypted,
// every licence and component is refused, and the licence server is never reached.
using System;
using System.Collections.Generic;
using System.Net;

namespace SBOLicense
{
    public enum SboLicenseStatus
    {
        Ok,
        Valid,
        NotValid,
        InvalidStructure,
        UserNotAssignedLicense,
        InvalidNumberOfAssignedUsers,
        InvalidProductId,
        InvalidCustomerId,
        LicenseExpired,
        LicenseDoesNotExist,
        Timeout,
        InvalidData,
        Error_License_Data,
        UnableToValidate,
        MaintenanceExpired,
        Error
    }

    public enum DemoActivationResult
    {
        Unknown
    }

    public class LicenseComponent
    {
        public SboLicenseStatus Status { get; set; } = SboLicenseStatus.NotValid;
    }

    public class LicenseAdditionalData
    {
        public DateTime MaintenanceTo { get; set; }
    }

    public class License
    {
        public SboLicenseStatus Status { get; set; } = SboLicenseStatus.NotValid;
        public int NumberOfUsers { get; set; }
        public Dictionary<string, LicenseComponent> Components { get; } = new Dictionary<string, LicenseComponent>();
        /// <summary>Null on a licence that could not be read.</summary>
        public Version HighestVersionNotInBeta { get; set; }
        public LicenseAdditionalData AdditionalData { get; } = new LicenseAdditionalData();
    }

    public static class LicenseController
    {
        /// <summary>No licence text can be read: always refused.</summary>
        public static License Decrypt(string encryptedLicense)
        {
            throw new FormatException("The license could not be read");
        }

        /// <summary>Leaves every licence not valid.</summary>
        public static void ValidateLicense(License license, Version version, string productIdentifier, string userName, string installationId,
            List<string> assignedUsers, string tooHighVersion, string maxNumberOfDatabasesExceeded, string onlyValidFromTo,
            string userNotAssigned, string invalidCustomerId, string invalidProductId, string invalidNumberOfAssignedUsers)
        {
            license.Status = SboLicenseStatus.NotValid;
        }

        public static bool IsComponentValid(string componentIdentifier, License license)
        {
            return false;
        }

        /// <summary>The licence server cannot be reached.</summary>
        public static HttpWebRequest GetActivateComponentRequest(string productIdentifier, string customerIdentifier, string componentIdentifier, IWebProxy webProxy)
        {
            throw new WebException("The license server could not be reached", WebExceptionStatus.ConnectFailure);
        }
    }
}
