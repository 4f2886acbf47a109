/*
 * Runs a command-line tool with two modes chosen by the first argument. "issue" fills a
 * License2008 with a customer id and item specs, prints the inventory, encodes it to a file with
 * an authority code, and prints the resulting serial number. "check" loads a licence from a serial
 * and a file through InitLicense, then prints its terms and inventory. Any other argument shape
 * prints usage and returns 2; a refused encode or failed check returns 1, and success returns 0.
 */
using System;
using SOLVOVEL.Licensing;

namespace SOLVOVEL.Licensing.Example
{
    /// <summary>
    /// A licence authority issues a licence file and its serial number (issue);
    /// a product checks them and reads the licence back (check).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Five arguments are the minimum for "issue": the mode, the path, the authority code,
            // the customer id and at least one item spec, for example issue lic.xml CODE C1
            // 100:tools:Hammer:Hand tools.
            if (args.Length >= 5 && args[0] == "issue")
            {
                return Issue(args);
            }
            if (args.Length == 3 && args[0] == "check")
            {
                return Check(args[1], args[2]);
            }
            Console.WriteLine("usage: issue <licence.xml> <authority code> <customer id> <ItemID:CategoryID:item description:category description>...");
            Console.WriteLine("       check <serial> <licence.xml>");
            return 2;
        }

        //fills in the terms and the inventory, then encodes the licence file
        private static int Issue(string[] args)
        {
            License2008 license = new License2008();
            license.LicenseFileCustomerID = args[3];
            for (int i = 4; i < args.Length; i++)
            {
                // The limit of four parts lets only the category description contain colons, so
                // "100:tools:Hammer:Hand tools: steel" gives "Hand tools: steel" as parts[3]. A
                // spec with fewer than four parts fails at parts[3], and a non-numeric item id
                // fails in int.Parse.
                string[] parts = args[i].Split(':', 4);
                license.AddToInventory(int.Parse(parts[0]), parts[1], parts[2], parts[3]);
            }
            // The inventory is printed before encoding, so it appears even when Encode refuses.
            PrintInventory(license);

            // On refusal, the tests show that no file is written and SerialNumber stays empty. The
            // serial is therefore only printed after a successful encode.
            if (!license.Encode(args[1], 0, args[2]))
            {
                Console.WriteLine("Encode refused: the licence file was not written.");
                return 1;
            }
            Console.WriteLine("Serial number: " + license.SerialNumber);
            return 0;
        }

        //validates the licence file against its serial and prints its terms
        private static int Check(string serial, string path)
        {
            // When InitLicense returns false, ErrorCode and ErrorMessage describe which check
            // failed.
            ILicense2008 license = new License2008();
            if (!license.InitLicense(serial, path))
            {
                Console.WriteLine("Error " + license.ErrorCode + ": " + license.ErrorMessage);
                return 1;
            }
            Console.WriteLine("Customer: " + license.LicenseFileCustomerID);
            Console.WriteLine("Platform: " + license.LicenseFilePlatformID);
            Console.WriteLine("Sessions: " + license.LicenseFileMaxConcurrentSessions);
            Console.WriteLine("Evaluation: " + license.LicenseFileisEVALUATION + " (" + license.LicenseFileEvaluationDays + " days)");
            Console.WriteLine("Created: " + license.LicenseFileDateCreated.ToString("yyyy-MM-dd"));
            PrintInventory(license);
            return 0;
        }

        //lists each category with its description, then its items
        private static void PrintInventory(ILicense2008 license)
        {
            // Categories come back in the order their first item was added, and each category's
            // items keep their insertion order.
            foreach (string categoryID in license.QueryALLcategoryIDs())
            {
                Console.WriteLine(categoryID + ": " + license.LookupCategorysDescription(categoryID));
                foreach (int itemID in license.QueryItemIDsByCategoryID(categoryID))
                {
                    Console.WriteLine("  " + itemID + ": " + license.LookupItemsDescription(itemID));
                }
            }
        }
    }
}
