/*
 * Declares the contract for checking a serial number against a license file and then querying the
 * licensed items, categories and file fields it loaded, with the last failure exposed as an error
 * code and message.
 */
using System;

namespace SOLVOVEL.Licensing
{
    public interface ILicense2008
    {

        /// <summary>
        /// Returns false and sets ErrorCode and ErrorMessage when it fails; the lookups below read
        /// what a successful call loaded.
        /// </summary>
        bool InitLicense(string LicenseSerialNumber, string PathToLicenseFile);
        bool ItemIDexists(int itemID);
        bool CategoryIDexists(string categoryID);
        string LookupItemsDescription(int itemID);
        string LookupItemsCategoryID(int itemID);
        string LookupItemsCategoryDescription(int itemID);
        string LookupCategorysDescription(string categoryID);
        int[] QueryALLitemIDs();
        string[] QueryALLcategoryIDs();
        int[] QueryItemIDsByCategoryID(string categoryID);
        /// <summary>
        /// Returns the item ID through QueryResult, which is left at -1 when no item in that
        /// category is found.
        /// </summary>
        bool QueryFirstItemIDbyCategoryID(string categoryID, ref int QueryResult);

        string SerialNumber { get; }
        int LicenseFilePlatformID { get; }
        int LicenseFileMaxConcurrentSessions { get; set; }
        string LicenseFileCustomerID { get; set; }
        int LicenseFileEvaluationDays { get; set; }
        DateTime LicenseFileDateCreated { get; set; }
        bool LicenseFileisEVALUATION { get; set; }
        string LicenseFileInfoString { get; }
        string LicenseFileAssemblyIdentity { get; }
        string LicenseFileAssemblyDescription { get; }
        string LicenseFileAssemblyCompany { get; }
        string LicenseFileAssemblyCopyright { get; }
        int ErrorCode { get; }
        string ErrorMessage { get; }
    }
}
