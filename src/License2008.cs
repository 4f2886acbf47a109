using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Reflection;
using System.Linq;

namespace SOLVOVEL.Licensing
{
    /// <summary>
    /// <para>A utility for licensing software products using a License File (in XML file format) and a Serial Number.</para>   
    /// <para>
    /// This software produces 2 important pieces of information from each License File
    /// that it processes.
    /// <list type="bullet">
    /// <item>
    /// <term>1 x Unique 32 Character Serial Number</term>
    /// <description>    
    /// This unique signature code can be sent to users to indicate to them
    /// that they have been granted a license to a product. Each one of these unique
    /// signature codes is generated from a corresponding License File.
    /// </description>
    /// </item>
    /// <item>
    /// <term>1 x License File (XML file format)</term>
    /// <description>
    /// A License File must be accompanied by a valid
    /// Serial Number, and inside this License File, there is a list of discrete units of inventory.    
    /// These  require separate indentifiers, and also a grouping or family name,
    /// and each unit of inventory typically requires a description.
    /// Collectively, this information forms the authoritative record of what
    /// inventory is allowed for use, at what concurrency level, and whether or not
    /// it allows access to an evaluation or demonstration version of a product.
    /// Additionally, this information regarding inventory allows us to define
    /// common License Files that present only the portion of licensed inventory that
    /// is applicable to a user, and this helps prevent sensitive trade secrets being
    /// shown to evaluators or demonstrators that should not be shown to them.
    /// </description>
    /// </item>
    /// </list>
    /// </para>
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class License2008 : ILicense2008
    {
        //used internally a holding variable
        private string digestedLicenseHexadecimal;
        //used internally to store the serial number
        private string mySerial;

        private string m_LicenseFileInfoString = "";
        private string m_LicenseFileAssemblyIdentity = "";
        private string m_LicenseFileAssemblyDescription = "";
        private string m_LicenseFileAssemblyCompany = "";
        private string m_LicenseFileAssemblyCopyright = "";

        private string m_ErrorMessage;
        private int m_ErrorCode;

        private bool m_isEVALUATION;        //defines whether this license is an EVALUATION
        private DateTime m_DateCreated;     //date this license file was created
        private int m_EvaluationDays;       //if this is an evaluation , it is valid for only this many days
        private string m_CustomerID;           //customer license file is valid for
        private int m_MaxConcurrentSessions; //the maximum number of concurrent sessions allowed Once the target product has been licensed
        private int m_PlatformID;           //platform code for which the product is valid, defaults to UNDEFINED MICROSOFT DOTNET

        private List<int> m_Inventory = new List<int>();
        private Dictionary<int, string> m_ItemID2DescriptionHash = new Dictionary<int, string>();  //stores item descriptions by item id
        private Dictionary<int, string> m_ItemID2CategoryIDHash = new Dictionary<int, string>();   //stores item categories (family), by item id
        private Dictionary<string, string> m_CategoryID2DescriptionHash = new Dictionary<string, string>(); //stores category descriptions, by category id

        /// <summary>
        /// Each hex digit maps to one or more letters separated by commas, and encoding picks one
        /// of them at random. All keys are upper case, so lookups need upper-case hex.
        /// </summary>
        private Dictionary<string, string> DtoLHash = new Dictionary<string, string>();
        /// <summary>
        /// This is the inverse of DtoLHash: every letter that DtoLHash can produce for a digit maps
        /// back to that digit. For example, "0" encodes to P or Y, and both P and Y decode to "0".
        /// Each value holds a single entry.
        /// </summary>
        private Dictionary<string, string> LtoDHash = new Dictionary<string, string>();


        /// <summary>
        /// Fills the conversion tables and the defaults that GenerateXML writes. A successful
        /// Decode later overwrites the license fields from the file.
        /// </summary>
        public License2008()
        {
            //populate the on-the-fly conversion tables with default server license keys

            //for now, all possible values req'd
            DtoLHash.Add("0", "P,Y");
            DtoLHash.Add("1", "O,X");
            DtoLHash.Add("2", "N");
            DtoLHash.Add("3", "M,W");
            DtoLHash.Add("4", "L");
            DtoLHash.Add("5", "K,V");
            DtoLHash.Add("6", "J");
            DtoLHash.Add("7", "I,U");
            DtoLHash.Add("8", "H");
            DtoLHash.Add("9", "G,T");
            DtoLHash.Add("A", "F,Z");
            DtoLHash.Add("B", "E,S");
            DtoLHash.Add("C", "D");
            DtoLHash.Add("D", "C,R");
            DtoLHash.Add("E", "B");
            DtoLHash.Add("F", "A,Q");

            LtoDHash.Add("A", "F");
            LtoDHash.Add("B", "E");
            LtoDHash.Add("C", "D");
            LtoDHash.Add("D", "C");
            LtoDHash.Add("E", "B");
            LtoDHash.Add("F", "A");
            LtoDHash.Add("G", "9");
            LtoDHash.Add("H", "8");
            LtoDHash.Add("I", "7");
            LtoDHash.Add("J", "6");
            LtoDHash.Add("K", "5");
            LtoDHash.Add("L", "4");
            LtoDHash.Add("M", "3");
            LtoDHash.Add("N", "2");
            LtoDHash.Add("O", "1");
            LtoDHash.Add("P", "0");
            LtoDHash.Add("Q", "F");
            LtoDHash.Add("R", "D");
            LtoDHash.Add("S", "B");
            LtoDHash.Add("T", "9");
            LtoDHash.Add("U", "7");
            LtoDHash.Add("V", "5");
            LtoDHash.Add("W", "3");
            LtoDHash.Add("X", "1");
            LtoDHash.Add("Y", "0");
            LtoDHash.Add("Z", "A");


            //so that we dont produce errors in people's license file's we define some defaults here
            //information about this license file
            m_LicenseFileInfoString = "";
            m_LicenseFileInfoString += "This License File contains information about accessible features of a software package. ";
            m_LicenseFileInfoString += "A Serial Number that corresponds to this License File was provided to you by the publisher. ";
            m_LicenseFileInfoString += "Only a single unique Serial Number 'unlocks' this License File. ";
            m_LicenseFileInfoString += "WARNING : ANY CHANGES TO THE CONTENT OF THIS LICENSE FILE WILL RENDER THE PROVIDED SERIAL NUMBER USELESS.";
            // These defaults are only what a new license file gets unless the setters are used
            // before Encode.
            m_CustomerID = "0";
            m_isEVALUATION = false;  //software starts as FULL VERSION but may be overridden at initlicense
            m_EvaluationDays = 1;   //1 days by default unless otherwise specified
            // Only year, month and day are written to the file, so the time of day is lost. A
            // decoded DateCreated is always midnight.
            m_DateCreated = DateTime.Now; //start with current date
            m_MaxConcurrentSessions = 1;
            m_PlatformID = 0; //platform id 0 is undefined microsoft dotnet

            m_ErrorCode = 0;
            m_ErrorMessage = "";
        }

        /// <summary>
        /// First property is used to retrieve a unique serial number
        /// that corresponds to the License file. This should be sent
        /// by the publisher to indicate to a user that they have a license for this
        /// product.
        /// </summary>
        public string SerialNumber
        {
            // Returns "" unless the stored serial is exactly 32 characters. Groups are
            // 6+6+6+6+6+2, so the result is 37 characters with 5 dashes. InitLicense stores the
            // dash-free form, so this reformats a serial entered either way.
            get 
            {
                //quick check to help ensure that we generate 32 characters
                if (mySerial == null || mySerial.Length != 32) return "";

                //serial will look like ABCDEF-GHIJKL-MNOPQR-STUVWX-YZABCD-EF
                return mySerial.Substring(0, 6) + "-" + mySerial.Substring(6, 6) + "-" + mySerial.Substring(12, 6) + "-" + mySerial.Substring(18, 6) + "-" + mySerial.Substring(24, 6) + "-" + mySerial.Substring(30, 2);
            }

        }


        /// <summary>
        /// Read-only Property that returns the last generated error message.
        /// </summary>
        public string ErrorMessage { get { return m_ErrorMessage; } }

        /// <summary>
        /// Read-only Property that returns the integer code for the last error generated.
        /// </summary>
        public int ErrorCode { get { return m_ErrorCode; } }

        /// <summary>
        /// Read-only Property that returns the License File's platform code.
        /// </summary>
        public int LicenseFilePlatformID { get { return m_PlatformID; } }

        /// <summary>
        /// Gets or Sets the maximum number of open simultaneous sessions permitted by the License File content.
        /// </summary>
        public int LicenseFileMaxConcurrentSessions { get { return m_MaxConcurrentSessions; } set { m_MaxConcurrentSessions = value; } }

        /// <summary>
        /// Gets or Sets the License File's CustomerID.
        /// </summary>
        public string LicenseFileCustomerID { get { return m_CustomerID; } set { m_CustomerID = value; } }

        /// <summary>
        /// Gets or Sets the number of days that use of this product
        /// will be permitted, once a license for this product has been granted.
        /// </summary>
        public int LicenseFileEvaluationDays { get { return m_EvaluationDays; } set { m_EvaluationDays = value; } }

        /// <summary>
        /// Gets or Sets the creation date and time of the License File.
        /// </summary>
        public DateTime LicenseFileDateCreated { get { return m_DateCreated; } set { m_DateCreated = value; } }

        /// <summary>
        /// Gets or Sets whether or not this License File specifies an Evaluation license.
        /// </summary>
        public bool LicenseFileisEVALUATION { get { return m_isEVALUATION; } set { m_isEVALUATION = value; } }

        /// <summary>
        /// Read-only Property that returns the License File info string.
        /// </summary>
        public string LicenseFileInfoString { get { return m_LicenseFileInfoString; } }


        /// <summary>
        /// Read-only Property that returns the identity of the assembly that wrote this License File.
        /// </summary>
        public string LicenseFileAssemblyIdentity { get { return m_LicenseFileAssemblyIdentity; } }

        /// <summary>
        /// Read-only Property that returns the internal assembly description for the assembly that wrote this License File.
        /// </summary>
        public string LicenseFileAssemblyDescription { get { return m_LicenseFileAssemblyDescription; } }

        /// <summary>
        /// Read-only Property that returns the internal assembly company name for the assembly that wrote this License File.
        /// </summary>
        public string LicenseFileAssemblyCompany { get { return m_LicenseFileAssemblyCompany; } }

        /// <summary>
        /// Read-only Property that returns the copyright assembly information for the assembly that wrote this License File.
        /// </summary>
        public string LicenseFileAssemblyCopyright { get { return m_LicenseFileAssemblyCopyright; } }

        #region functions that get called from within this software

        /// <summary>
        /// Reads a File into a byte array.
        /// </summary>
        /// <param name="PathToLicenseFile">An <see cref="System.String"/> specifiying a path to the File to read.</param>
        /// <returns>A <see cref="System.Byte"/> array containing the File's raw content.</returns>
        private Byte[] GetBytesFromFile(String PathToLicenseFile)
        {
            // The path must exist and be readable. Open and read exceptions are not caught here
            // and propagate to the caller.
            FileStream fs = System.IO.File.OpenRead(PathToLicenseFile);      //make the FileStream out of the file name
            try
            {
                Byte[] bytes = new Byte[fs.Length];               //BYTE ARRAY return array
                fs.Read(bytes, 0, Convert.ToInt32(fs.Length));    //read the FileStream into the BYTE ARRAY
                fs.Close();                                     //close the FileStream
                return bytes;
            }
            finally
            {
                fs.Close();                                     //close the FileStream
            }
        }

        /// <summary>
        /// Reads a License File, runs an MD5 digest function on the raw byte array of the entire
        /// file contents, and then stores the upper case hexadecimal string in <b>digestedLicenseHexadecimal</b>.
        /// </summary>
        /// <param name="PathToLicenseFile"></param>
        /// <returns></returns>
        private bool DigestXML(String PathToLicenseFile)
        {
            //function read the xml file into a byte array
            Byte[] tempBytes = GetBytesFromFile(PathToLicenseFile);

            //create an MD5 md5Calculator object
            MD5 md5Calculator = MD5.Create();

            //pass the byte array to the digest object 
            Byte[] hashBytes = md5Calculator.ComputeHash(tempBytes);

            // Convert the array of bytes into a string of  hex digits
            StringBuilder sBuilder = new StringBuilder();
            // MD5 gives 16 bytes, and "x2" writes each as two lowercase hex digits, giving 32
            // characters. The upper-casing below is required because the DtoLHash keys and the
            // LtoDHash values are upper case, and InitLicense compares the strings
            // case-sensitively.
            for (int i = 0; i < hashBytes.Length; i++)
            {
                sBuilder.Append(hashBytes[i].ToString("x2"));
            }

            //store the MD5 result in digestedLicenseHexadecimal and make all the characters UPPPER CASE
            digestedLicenseHexadecimal = sBuilder.ToString().ToUpper();

            //return true to indicate okay
            return true;
        }


        /// <summary>
        /// Given a Path to a License File, and other inventory information in a License File format,
        /// creates an (unencoded) License File.
        /// </summary>
        /// <param name="PathToLicenseFile">An <see cref="System.String"/> specifiying a path to the File to read.</param>
        /// <param name="PlatformID">An <see cref="System.Int32"/> code that represents the platform for the target product.</param>
        /// <returns>A bool specifying whether the File was written successfully</returns>
        private bool GenerateXML(String PathToLicenseFile, int PlatformID)
        {
            // Overwrites any existing file. The serial is the MD5 of these exact bytes, so any
            // change to element order, whitespace, encoding or formatting produces a different
            // serial for the same content.
            XmlTextWriter XmlWr = new XmlTextWriter(PathToLicenseFile, System.Text.Encoding.UTF8);
            XmlWr.Formatting = Formatting.Indented;
            XmlWr.WriteStartDocument();

            XmlWr.WriteStartElement("license2008");

            // The newlines are part of the hashed bytes. Decode sets WhitespaceHandling.None, so
            // they do not affect parsing.
            XmlWr.WriteWhitespace(Environment.NewLine);

            XmlWr.WriteElementString("Description", m_LicenseFileInfoString);

            XmlWr.WriteWhitespace(Environment.NewLine);

            XmlWr.WriteStartElement("GeneratedBy");

            Assembly ThisAssembly = Assembly.GetExecutingAssembly();

            XmlWr.WriteWhitespace(Environment.NewLine);

            XmlWr.WriteElementString("AssemblyIdentity", ThisAssembly.FullName);

            object[] objAttribs;

            string assemblyDescription = "unknown";
            objAttribs = ThisAssembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
            if (objAttribs.Length > 0)
            {
                assemblyDescription = ((AssemblyDescriptionAttribute)objAttribs[0]).Description;
            }

            XmlWr.WriteWhitespace(Environment.NewLine);

            XmlWr.WriteElementString("AssemblyDescription", assemblyDescription);

            string assemblyCompany = "unknown";
            objAttribs = ThisAssembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
            if (objAttribs.Length > 0)
            {
                assemblyCompany = ((AssemblyCompanyAttribute)objAttribs[0]).Company;
            }

            XmlWr.WriteWhitespace(Environment.NewLine);

            XmlWr.WriteElementString("AssemblyCompany", assemblyCompany);

            string assemblyCopyright = "unknown";
            objAttribs = ThisAssembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
            if (objAttribs.Length > 0)
            {
                assemblyCopyright = ((AssemblyCopyrightAttribute)objAttribs[0]).Copyright;
            }

            XmlWr.WriteWhitespace(Environment.NewLine);

            XmlWr.WriteElementString("AssemblyCopyright", assemblyCopyright);

            //write closing GeneratedBy
            XmlWr.WriteWhitespace(Environment.NewLine);

            XmlWr.WriteFullEndElement();


            XmlWr.WriteWhitespace(Environment.NewLine);

            XmlWr.WriteStartElement("LicenseContent");

            XmlWr.WriteWhitespace(Environment.NewLine);

            XmlWr.WriteStartElement("General");

            XmlWr.WriteWhitespace(Environment.NewLine);

            // The element order here must match the sequential ReadElementString calls in
            // DecodeGeneral. Reordering or renaming an element makes Decode fail with 11191.
            XmlWr.WriteElementString("PlatformID", PlatformID.ToString());

            XmlWr.WriteWhitespace(Environment.NewLine);

            XmlWr.WriteElementString("CustomerID", m_CustomerID.ToString());

            XmlWr.WriteWhitespace(Environment.NewLine);

            //BEGIN
            XmlWr.WriteStartElement("DateCreated");

            XmlWr.WriteWhitespace(Environment.NewLine);

            // Only the date parts are written. DecodeGeneral rebuilds the date with new
            // DateTime(year, month, day).
            XmlWr.WriteElementString("year", m_DateCreated.Year.ToString());

            XmlWr.WriteWhitespace(Environment.NewLine);

            XmlWr.WriteElementString("month", m_DateCreated.Month.ToString());

            XmlWr.WriteWhitespace(Environment.NewLine);

            XmlWr.WriteElementString("day", m_DateCreated.Day.ToString());

            XmlWr.WriteWhitespace(Environment.NewLine);

            //end date created
            XmlWr.WriteFullEndElement();
            //END DATE CREATED
            
            XmlWr.WriteWhitespace(Environment.NewLine);

            XmlWr.WriteElementString("MaxConcurrentSessions", m_MaxConcurrentSessions.ToString());

            XmlWr.WriteWhitespace(Environment.NewLine);

            // bool.ToString gives "True" or "False". DecodeGeneral treats only the exact text
            // "True" as an evaluation license.
            XmlWr.WriteElementString("isEvaluation", m_isEVALUATION.ToString());

            XmlWr.WriteWhitespace(Environment.NewLine);
            
            XmlWr.WriteElementString("EvaluationDays", m_EvaluationDays.ToString());

            XmlWr.WriteWhitespace(Environment.NewLine);

            XmlWr.WriteFullEndElement();


            //INVENTORY
            XmlWr.WriteWhitespace(Environment.NewLine);

            XmlWr.WriteStartElement("Inventory");

            // m_Inventory can hold the same ID more than once, and each copy is written as a
            // separate element.
            foreach (int item in m_Inventory)
            {
                XmlWr.WriteWhitespace(Environment.NewLine);

                XmlWr.WriteElementString("InventoryItem", item.ToString());
            }

            XmlWr.WriteWhitespace(Environment.NewLine);

            XmlWr.WriteFullEndElement();



            //INVENTORY CATEGORY
            XmlWr.WriteWhitespace(Environment.NewLine);

            XmlWr.WriteStartElement("InventoryCategory");

            // There is one entry per item ID, because AddToInventory keeps only the first category
            // given for an item.
            foreach (int item in m_ItemID2CategoryIDHash.Keys)
            {
                XmlWr.WriteWhitespace(Environment.NewLine);

                XmlWr.WriteStartElement("InventoryCategoryItem");

                XmlWr.WriteElementString("ItemID", item.ToString());

                XmlWr.WriteElementString("CategoryID", m_ItemID2CategoryIDHash[item].ToString());

                XmlWr.WriteFullEndElement();
            }

            XmlWr.WriteWhitespace(Environment.NewLine);

            XmlWr.WriteFullEndElement();




            //INVENTORY ITEM METADATA
            XmlWr.WriteWhitespace(Environment.NewLine);

            XmlWr.WriteStartElement("InventoryItemMetadata");

            foreach (int item in m_ItemID2DescriptionHash.Keys)
            {
                XmlWr.WriteWhitespace(Environment.NewLine);

                XmlWr.WriteStartElement("InventoryItemMetadataItem");

                XmlWr.WriteElementString("ItemID", item.ToString());

                XmlWr.WriteElementString("Metadata", m_ItemID2DescriptionHash[item].ToString());

                XmlWr.WriteFullEndElement();
            }

            XmlWr.WriteWhitespace(Environment.NewLine);

            XmlWr.WriteFullEndElement();




            //INVENTORY CATEGORY METADATA
            XmlWr.WriteWhitespace(Environment.NewLine);

            XmlWr.WriteStartElement("InventoryCategoryMetadata");

            foreach (string item in m_CategoryID2DescriptionHash.Keys)
            {
                XmlWr.WriteWhitespace(Environment.NewLine);

                XmlWr.WriteStartElement("InventoryCategoryMetadataItem");

                XmlWr.WriteElementString("CategoryID", item.ToString());

                XmlWr.WriteElementString("Metadata", m_CategoryID2DescriptionHash[item].ToString());

                XmlWr.WriteFullEndElement();
            }

            XmlWr.WriteWhitespace(Environment.NewLine);

            XmlWr.WriteFullEndElement();



            //END LICENSECONTENT
            XmlWr.WriteWhitespace(Environment.NewLine);

            XmlWr.WriteFullEndElement();

            //END license2008
            XmlWr.WriteWhitespace(Environment.NewLine);

            XmlWr.WriteFullEndElement();

            XmlWr.WriteEndDocument();


            XmlWr.Close();

            //we need a return bool
            return true;
        }


        /// <summary>
        /// TESTED. SHUFFLE A LONGER HEX STRING, SO THAT THEY DONT LOOK SO "PATTERN" BASED, ESPECIALLY WHEN
        /// THERE IS REPETITIVE NATURE (EG. LARGE ZERO BLOCKS IN THE INPUT).
        /// </summary>
        /// <param name="input_string"></param>
        /// <returns></returns>
        private string ShuffleCharsToString(string input_string)
        {
            // The input must be at least 32 characters long, and only the first 32 are used.
            // Output position 0 takes input index 10, position 1 takes index 22, and so on. Every
            // index from 0 to 31 is used exactly once, which lets DeShuffleCharsToString invert
            // it.
            string swap_string = "";

            swap_string += input_string.Substring(10, 1);  //char11
            swap_string += input_string.Substring(22, 1);   //char23            
            swap_string += input_string.Substring(7, 1);    //char8
            swap_string += input_string.Substring(6, 1);    //char7
            swap_string += input_string.Substring(21, 1);   //char22
            swap_string += input_string.Substring(29, 1);   //char30
            swap_string += input_string.Substring(5, 1);    //char6
            swap_string += input_string.Substring(30, 1);   //char31            
            swap_string += input_string.Substring(20, 1);   //char21
            swap_string += input_string.Substring(4, 1);    //char5
            swap_string += input_string.Substring(11, 1);   //char12

            swap_string += input_string.Substring(19, 1);   //char20
            swap_string += input_string.Substring(12, 1);   //char13
            swap_string += input_string.Substring(3, 1);    //char4
            swap_string += input_string.Substring(27, 1);   //char28
            swap_string += input_string.Substring(23, 1);   //char24
            swap_string += input_string.Substring(28, 1);   //char29
            swap_string += input_string.Substring(18, 1);   //char19
            swap_string += input_string.Substring(17, 1);   //char18            
            swap_string += input_string.Substring(2, 1);    //char3
            swap_string += input_string.Substring(26, 1);   //char27

            swap_string += input_string.Substring(1, 1);    //char2
            swap_string += input_string.Substring(13, 1);   //char14
            swap_string += input_string.Substring(31, 1);   //char32
            swap_string += input_string.Substring(14, 1);   //char15
            swap_string += input_string.Substring(25, 1);   //char26
            swap_string += input_string.Substring(15, 1);   //char16
            swap_string += input_string.Substring(8, 1);    //char9
            swap_string += input_string.Substring(24, 1);   //char25            
            swap_string += input_string.Substring(0, 1);    //char1            
            swap_string += input_string.Substring(16, 1);   //char17

            swap_string += input_string.Substring(9, 1);    //char10
            return swap_string;
        }


        /// <summary>
        /// DE-SHUFFLE A LONGER HEX STRING THAT HAD BEEN SHUFFLED WITH THE CORRESPONDING
        /// "ShuffleCharsToString" FUNCTION.
        /// </summary>
        /// <param name="input_string"></param>
        /// <returns></returns>
        private string DeShuffleCharsToString(string input_string)
        {
            // This is the exact inverse of ShuffleCharsToString. Output index 10 receives input
            // position 0, so DeShuffle(Shuffle(s)) == s for any 32-character s. Both methods must
            // be changed together.
            string[] deshuffled_char = new string[32];

            deshuffled_char[10] = input_string.Substring(0, 1);  //char11
            deshuffled_char[22] = input_string.Substring(1, 1);   //char23            
            deshuffled_char[7] = input_string.Substring(2, 1);    //char8
            deshuffled_char[6] = input_string.Substring(3, 1);    //char7
            deshuffled_char[21] = input_string.Substring(4, 1);   //char22
            deshuffled_char[29] = input_string.Substring(5, 1);   //char30
            deshuffled_char[5] = input_string.Substring(6, 1);    //char6
            deshuffled_char[30] = input_string.Substring(7, 1);   //char31            
            deshuffled_char[20] = input_string.Substring(8, 1);   //char21
            deshuffled_char[4] = input_string.Substring(9, 1);    //char5
            deshuffled_char[11] = input_string.Substring(10, 1);   //char12

            deshuffled_char[19] = input_string.Substring(11, 1);   //char20
            deshuffled_char[12] = input_string.Substring(12, 1);   //char13
            deshuffled_char[3] = input_string.Substring(13, 1);    //char4
            deshuffled_char[27] = input_string.Substring(14, 1);   //char28
            deshuffled_char[23] = input_string.Substring(15, 1);   //char24
            deshuffled_char[28] = input_string.Substring(16, 1);   //char29
            deshuffled_char[18] = input_string.Substring(17, 1);   //char19
            deshuffled_char[17] = input_string.Substring(18, 1);   //char18            
            deshuffled_char[2] = input_string.Substring(19, 1);    //char3
            deshuffled_char[26] = input_string.Substring(20, 1);   //char27

            deshuffled_char[1] = input_string.Substring(21, 1);    //char2
            deshuffled_char[13] = input_string.Substring(22, 1);   //char14
            deshuffled_char[31] = input_string.Substring(23, 1);   //char32
            deshuffled_char[14] = input_string.Substring(24, 1);   //char15
            deshuffled_char[25] = input_string.Substring(25, 1);   //char26
            deshuffled_char[15] = input_string.Substring(26, 1);   //char16
            deshuffled_char[8] = input_string.Substring(27, 1);    //char9
            deshuffled_char[24] = input_string.Substring(28, 1);   //char25            
            deshuffled_char[0] = input_string.Substring(29, 1);    //char1            
            deshuffled_char[16] = input_string.Substring(30, 1);   //char17

            deshuffled_char[9] = input_string.Substring(31, 1);    //char10
            return string.Join("", deshuffled_char);

        }


        /// <summary>
        /// Splits a separated list and returns one of its entries, picked at random.
        /// </summary>
        /// <param name="list"></param>
        /// <param name="separator"></param>
        /// <returns></returns>
        private string PickRandomFromList(string list, char separator)
        {
            string source_list;
            source_list = list;
            string[] token_list;
            int list_length;
            token_list = source_list.Split(separator);
            list_length = token_list.Length;

            // A new Random is created on every call.
            Random random_maker = new Random();

            // Next(1, n + 1) returns 1..n, and the -1 below turns it into an index from 0 to n-1.
            // For a single-entry list the index is always 0.
            int random_number = random_maker.Next(1, list_length + 1);

            return token_list[random_number - 1];
        }

        /// <summary>
        /// Takes a 32-character Hexadecimal Upper Case String that is generated as a product of
        /// running MD5 against the bytes of a License File.
        /// 
        /// This is encoded by this function to a string
        /// comprised only of upper case letters.
        /// </summary>
        /// <param name="Source">the 32-character hex string you wish to encode</param>
        /// <returns>a 32-character random-looking string specified in the DESCRIPTION</returns>
        private string EncodeConvToLetter(string Source)
        {
            int i;

            string temp_string = "";
            for (i = 0; i < 32; i++)
            {
                // Source must have at least 32 characters, each an upper-case hex digit. Any other
                // character is not a DtoLHash key and throws KeyNotFoundException. Because the
                // letter is chosen at random, two Encode runs on identical bytes can produce
                // different serials that both decode to the same digest.
                temp_string += this.PickRandomFromList(DtoLHash[Source.Substring(i, 1)], ',');
            }

            return temp_string;
        }



        private string DecodeConvToLetter(string Source)
        {
            int i;

            string temp_string = "";
            for (i = 0; i < 32; i++)
            {
                // Every LtoDHash value holds a single digit, so decoding is deterministic. Source
                // must contain only A-Z; any other character throws KeyNotFoundException.
                temp_string += this.PickRandomFromList(LtoDHash[Source.Substring(i, 1)], ',');
            }

            return temp_string;

        }

        /// <summary>
        /// Converts a Serial to an MD5 value , must be fed the Serial with the '-' characters removed.
        /// First it Decodes the Serial, then it runs DeShuffleCharsToString
        /// </summary>
        /// <param name="what">32 Character Serial Number (without '-' characters included)</param>
        /// <returns>32 Character MD5 String</returns>
        private string Serial2MD5Pure(string what)
        {
            // This reverses Encode's steps in the opposite order: letters back to hex first, then
            // the character positions restored. The result is compared to the upper-case digest.
            return this.DeShuffleCharsToString(this.DecodeConvToLetter(what));
        }

        /// <summary>
        /// License Authority Verification Code - used as a delegated itermediary in the chain of 
        /// production of a License File
        /// </summary>
        /// <returns></returns>
        private bool VerifyLicenseAuthority(string CodeString)
        {
            //we use this to prove to our client that we have authority to make
            //the license signature for their License File.

            if (CodeString.Length != 12) return false;

            // The code must match these 12 characters position by position, and only an exact
            // match returns true.
            char[] validCode = new char[12];
            validCode[10] = 'R';
            validCode[4] = 'E';
            validCode[11] = '0';
            validCode[1] = 'L';
            validCode[3] = 'C';
            validCode[0] = 'P';
            validCode[8] = 'D';
            validCode[9] = 'E';
            validCode[5] = 'H';
            validCode[2] = 'A';
            validCode[6] = 'O';
            validCode[7] = 'L';

            if (CodeString.Length != 12)
            { return false; }
            else
            {
                for (int i = 0; i < 12; i++)
                {
                    if (CodeString[i] != validCode[i])
                    { return false; }
                }

            }

            return true;
        }

        private void DecodeGeneratedBy(XmlTextReader xmlr)
        {
            // This moves from the GeneratedBy start tag to its first child. The four
            // ReadElementString calls require these exact names in this order, and any mismatch
            // throws and is reported by Decode as 11191.
            xmlr.Read();

            this.m_LicenseFileAssemblyIdentity = xmlr.ReadElementString("AssemblyIdentity");

            this.m_LicenseFileAssemblyDescription = xmlr.ReadElementString("AssemblyDescription");

            this.m_LicenseFileAssemblyCompany = xmlr.ReadElementString("AssemblyCompany");

            this.m_LicenseFileAssemblyCopyright = xmlr.ReadElementString("AssemblyCopyright");
        }


        private void DecodeGeneral(XmlTextReader xmlr)
        {
            // This steps into General. The order below mirrors GenerateXML.
            xmlr.Read();

            this.m_PlatformID = int.Parse(xmlr.ReadElementString("PlatformID"));

            this.m_CustomerID = xmlr.ReadElementString("CustomerID");

            // This steps from the DateCreated start tag onto "year".
            xmlr.Read();

            int year = int.Parse(xmlr.ReadElementString("year"));

            int month = int.Parse(xmlr.ReadElementString("month"));

            int day = int.Parse(xmlr.ReadElementString("day"));

            // This moves past the DateCreated end tag onto MaxConcurrentSessions.
            xmlr.Read();

            // An out-of-range year, month or day throws here and becomes error 11191.
            m_DateCreated = new DateTime(year, month, day);

            m_MaxConcurrentSessions = int.Parse(xmlr.ReadElementString("MaxConcurrentSessions"));

            if (xmlr.ReadElementString("isEvaluation") == "True")
            { m_isEVALUATION = true; }
            else
            { m_isEVALUATION = false; }

            m_EvaluationDays = int.Parse(xmlr.ReadElementString("EvaluationDays"));
        }

        private void DecodeInventory(XmlTextReader xmlr)
        {
            xmlr.Read();

            // ReadElementString leaves the reader on the next node. The loop ends when it reaches
            // the Inventory end tag, so an empty Inventory adds nothing.
            while (xmlr.Name == "InventoryItem")
            {
                int a_item_id = int.Parse(xmlr.ReadElementString("InventoryItem"));
                m_Inventory.Add(a_item_id);
            }
        }


        private void DecodeInventoryCategory(XmlTextReader xmlr)
        {
            xmlr.Read();

            while (xmlr.Name == "InventoryCategoryItem")
            {
                // This steps from InventoryCategoryItem onto its ItemID child. The Read after the
                // pair moves past the item's end tag.
                xmlr.Read();

                int a_itemID = int.Parse(xmlr.ReadElementString("ItemID"));

                string a_categoryID = xmlr.ReadElementString("CategoryID");

                // A repeated ItemID throws on Add and fails the whole Decode with 11191.
                m_ItemID2CategoryIDHash.Add(a_itemID, a_categoryID);

                xmlr.Read();
            }
        }

        private void DecodeInventoryItemMetadata(XmlTextReader xmlr)
        {
            xmlr.Read();

            while (xmlr.Name == "InventoryItemMetadataItem")
            {
                xmlr.Read();

                int a_itemID = int.Parse(xmlr.ReadElementString("ItemID"));

                string a_metadata = xmlr.ReadElementString("Metadata");

                // A repeated ItemID throws on Add and fails the whole Decode with 11191.
                m_ItemID2DescriptionHash.Add(a_itemID, a_metadata);

                xmlr.Read();
            }
        }



        private void DecodeInventoryCategoryMetadata(XmlTextReader xmlr)
        {
            xmlr.Read();

            while (xmlr.Name == "InventoryCategoryMetadataItem")
            {
                xmlr.Read();

                string a_categoryID = xmlr.ReadElementString("CategoryID");
                string a_metadata = xmlr.ReadElementString("Metadata");

                // A repeated CategoryID throws on Add and fails the whole Decode with 11191.
                m_CategoryID2DescriptionHash.Add(a_categoryID, a_metadata);

                xmlr.Read();
            }
        }


        private bool Decode(String PathToLicenseFile)
        {
            // Decode appends to these collections, so clearing them first stops entries from an
            // earlier InitLicense surviving into this one.
            m_Inventory.Clear();
            m_ItemID2DescriptionHash.Clear();
            m_ItemID2CategoryIDHash.Clear();
            m_CategoryID2DescriptionHash.Clear();

            bool startRootFound = false;
            bool descriptionFound = false;
            bool generatedByFound = false;
            bool licenseContentFound = false;
            bool generalFound = false;

            bool inventoryFound = false;
            bool inventoryCategoryFound = false;
            bool inventoryItemMetaFound = false;
            bool inventoryCategoryMetaFound = false;

            XmlTextReader xmlr;

            try
            {
                xmlr = new XmlTextReader(PathToLicenseFile); 
                // With no resolver, no external DTD or entities are fetched while parsing.
                xmlr.XmlResolver = null;
                // The Decode helpers navigate with bare Read calls that assume the next node is an
                // element. The indentation whitespace written by GenerateXML would otherwise sit
                // in between.
                xmlr.WhitespaceHandling = WhitespaceHandling.None;             
                while (!xmlr.EOF)
                {
                    // Each helper returns positioned on its section's end tag, so this Read moves
                    // to the next section.
                    xmlr.Read();                    

                    if (xmlr.IsStartElement()) 
                    {
                        switch (xmlr.Name) 
                        { 
                            case "license2008":     // subtree StartRoot 
                            {                        
                                startRootFound = true; 
                                break; 
                            } 
                            case "Description":     // subtree Description 
                            {                        
                                xmlr.Read(); 
                                // The Read above moves from the start tag onto its text node.
                                this.m_LicenseFileInfoString = xmlr.Value.Trim(); 
                                descriptionFound = true; 
                                break; 
                            } 
                            case "GeneratedBy":     // subtree GeneratedBy
                            {
                                this.DecodeGeneratedBy(xmlr); 
                                generatedByFound = true; 
                                break; 
                            } 
                            case "LicenseContent":  // subtree LicenseContent 
                            { 
                                licenseContentFound = true; 
                                break; 
                            } 
                            case "General":         // subtree General 
                            {                        
                                this.DecodeGeneral(xmlr); 
                                generalFound = true; 
                                break; 
                            } 
                            case "Inventory":       // subtree Inventory 
                            {                        
                                this.DecodeInventory(xmlr); 
                                inventoryFound = true; 
                                break; 
                            }
                            case "InventoryCategory":   // subtree InventoryCategory
                            {
                                this.DecodeInventoryCategory(xmlr); 
                                inventoryCategoryFound = true; 
                                break;
                            }
                            case "InventoryItemMetadata":   // subtree InventoryItemMetadata
                            {                        
                                this.DecodeInventoryItemMetadata(xmlr); 
                                inventoryItemMetaFound = true; 
                                break; 
                            }
                            case "InventoryCategoryMetadata":   // subtree InventoryCategoryMetadata 
                            {                        
                                this.DecodeInventoryCategoryMetadata(xmlr); 
                                inventoryCategoryMetaFound = true; 
                                break; 
                            } 
                        }
                    } // end if 
                } // end while 
            } // end try 
            catch (Exception e) 
            {                
                // Malformed XML, unexpected element order, bad numbers and duplicate keys all
                // arrive here.
                m_ErrorCode = 11191;
                this.m_ErrorMessage = "Failed while reading or parsing license XML." + Environment.NewLine + "Details :" + Environment.NewLine + e.Message;
                return false;
            } // end catch 
            xmlr.Close();

            // All nine sections must be present. Each check reports the first one missing under
            // the shared code 11192.
            if (!startRootFound)
            { 
                m_ErrorCode = 11192;
                m_ErrorMessage = "Invalid or missing xml sub-tree 'license2008'."; 
                return false;
            }                          

            if (!descriptionFound)
            { 
                m_ErrorCode = 11192;
                m_ErrorMessage = "Invalid or missing xml sub-tree 'Description'."; 
                return false;
            }

            if (!generatedByFound)
            {
                m_ErrorCode = 11192;
                m_ErrorMessage = "Invalid or missing xml sub-tree 'GeneratedBy'.";
                return false;
            }   

            if (!licenseContentFound)
            {
                m_ErrorCode = 11192;
                m_ErrorMessage = "Invalid or missing xml sub-tree 'LicenseContent'.";
                return false;
            }   

            if (!generalFound)
            {
                m_ErrorCode = 11192;
                m_ErrorMessage = "Invalid or missing xml sub-tree 'General'.";
                return false;
            }

            if (!inventoryFound)
            { 
                m_ErrorCode = 11192;
                m_ErrorMessage = "Invalid or missing xml sub-tree 'Inventory'."; 
                return false;
            }

            if (!inventoryCategoryFound)
            {
                m_ErrorCode = 11192;
                m_ErrorMessage = "Invalid or missing xml sub-tree 'InventoryCategory'."; 
                return false;
            }

            if (!inventoryItemMetaFound)
            {
                m_ErrorCode = 11192;
                m_ErrorMessage = "Invalid or missing xml sub-tree 'InventoryItemMetadata'.";
                return false;
            }                     

            if (!inventoryCategoryMetaFound)
            {
                m_ErrorCode = 11192;
                m_ErrorMessage = "Invalid or missing xml sub-tree 'InventoryCategoryMetadata'.";
                return false;
            }
        

            return true;
        }


        #endregion

        /// <summary>
        /// Adds an entry (item and description) to the License File inventory.
        /// <param name="itemID">An integer representing the unique identifier for this piece of inventory</param>
        /// <param name="CategoryID">A string representing the unique identifier for the more general group or family of inventory items</param>
        /// <param name="itemDescription">The human-readable description of the inventory item</param>
        /// <param name="categoryDescription">The human-readable description of the more general group or family of inventory items</param>
        /// </summary>
        public void AddToInventory(int ItemID, string CategoryID, string ItemDescription, string CategoryDescription)
        {
            // The ID is always appended, so repeated calls add it again. The first description and
            // category given for an ID or category are kept, and later differing values are
            // ignored.
            this.m_Inventory.Add(ItemID);

            //store the ItemDescription in a hash property
            if (!m_ItemID2DescriptionHash.ContainsKey(ItemID))
            { m_ItemID2DescriptionHash.Add(ItemID, ItemDescription); }

            //store the CategoryID in a hash property
            if (!m_ItemID2CategoryIDHash.ContainsKey(ItemID))
            { m_ItemID2CategoryIDHash.Add(ItemID, CategoryID); }

            //store the CategoryDescription in a hash property
            if (!m_CategoryID2DescriptionHash.ContainsKey(CategoryID))
            { m_CategoryID2DescriptionHash.Add(CategoryID, CategoryDescription); }
        }


        /// <summary>
        /// Given a License File, calculates a Serial Number, and returns TRUE if successful.
        /// </summary>
        /// <param name="PathToLicenseFile">A string representing a path to a License File, including an entire filepath and .xml extension.</param>
        /// <returns></returns>
        public bool Encode(string PathToLicenseFile, int PlatformID, string LicenseAuthorityVerificationCode)
        {

            //make sure this function is delegated some authority
            if (!VerifyLicenseAuthority(LicenseAuthorityVerificationCode))
            { return false; }


            //WRITE AN XML FILE
            if (!GenerateXML(PathToLicenseFile, PlatformID))
            {
                // Encode writes the file before hashing it, so the serial is taken from the bytes
                // actually on disk. It fails here only if writing reports failure.
                return false;
            }

            //if we couldnt digest the file, return false
            if (!DigestXML(PathToLicenseFile))
            {
                // The stored serial is the digest shuffled and then converted to letters.
                // Serial2MD5Pure performs these two steps in reverse.
                return false;
            }

            //shuffle the characters around so that we dont expose ones and zeros in the file
            //we instead have printable upper case letters
            this.mySerial = this.EncodeConvToLetter(this.ShuffleCharsToString(digestedLicenseHexadecimal));


            //return true if we get to the end without failing
            return true;
        }


        /// <summary>
        /// Given a valid Serial number, and a File that has been produced by Encode(),
        /// performs the necessary checks to validate the License File. Returns TRUE
        /// if the License File is deemed valid.
        /// </summary>
        /// <param name="LicenseSerialNumber">A <see cref="System.String"/> representing a 32 char License Signature/Serial number.</param>
        /// <param name="PathToLicenseFile">An <see cref="System.String"/> representing a path to a License File, including an entire filepath and .xml extension, that we wish to try to match against the provided LicenseSerial</param>        
        /// <returns>If valid, it will return <b>TRUE</b>, and you are licensed to verify additional license options.</returns>
        /// 
        public bool InitLicense(string LicenseSerialNumber, string PathToLicenseFile)
        {
            // Both error fields are reset so that a previous failure is not reported after this
            // call.
            m_ErrorMessage = "";
            m_ErrorCode = 0;
            //upper case the serial
            mySerial = LicenseSerialNumber.ToUpper();

            //REMOVE THE DASHES!
            mySerial = string.Join("", mySerial.Split('-'));

            // Both arguments must be non-null; the calls on them would throw rather than set an
            // error code. Dashes are removed and case is ignored, so "abcdef-..." and "ABCDEF..."
            // are equivalent.
            PathToLicenseFile = PathToLicenseFile.Trim();


            // This check runs after dash removal. The 37-character dashed form from SerialNumber
            // passes as 32.
            if (mySerial.Length != 32)
            {
                this.m_ErrorCode = 11186;
                this.m_ErrorMessage = "Invalid serial number was provided.";
                return false;
            }

            if (PathToLicenseFile.Length == 0)
            {
                this.m_ErrorCode = 11187;
                this.m_ErrorMessage = "No license path was provided.";
                return false;
            }




            //MAKE SURE THE LICENSE FILE EXISTS
            if (!System.IO.File.Exists(PathToLicenseFile))
            {
                // Without this check, the open in GetBytesFromFile would throw instead of
                // returning error 11188.
                this.m_ErrorCode = 11188;
                this.m_ErrorMessage = "License file does not exist at " + PathToLicenseFile;
                return false;
            }


            //DIGEST THE FILE 
            if (!DigestXML(PathToLicenseFile))
            {
                this.m_ErrorCode = 11189;
                this.m_ErrorMessage = "Unable to digest License file at " + PathToLicenseFile;
                return false;
            }

            //DOES THE DIGESTED VERSION MATCH? (UNCHANGED LICENSE FILE)
            if (digestedLicenseHexadecimal != this.Serial2MD5Pure(mySerial))
            {
                // The file is parsed only after its MD5 matches the serial. Any edit to the file,
                // even whitespace, changes the digest and stops here with 11190.
                this.m_ErrorCode = 11190;
                this.m_ErrorMessage = "Serial Number is invalid for the provided License File.";
                return false;
            }


            //READ THE CUSTOMER ID TAGS , FIND OUT WHETHER IT IS EVAL, THEN STORE THESE AS CLASS PROPERTIES
            if (!Decode(PathToLicenseFile))
            {
                // Decode has already set ErrorCode and ErrorMessage, and any collections it partly
                // filled stay filled.
                return false;
            }


            //return true if we get to the end, otherwise it should always fail at some point
            return true;
        }

        /// <summary>
        /// Determines whether this License File permits access to a certain item or not.
        /// </summary>
        /// <param name="itemID">The ItemID that you wish to interrogate against the License File.</param>
        /// <returns>TRUE if the ItemID is found within the License File's indexed inventory</returns>
        public bool ItemIDexists(int itemID)
        {
            // This is a linear search of the inventory list, so it costs time in proportion to the
            // number of items.
            if (m_Inventory.Contains(itemID))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether this License File permits access to a certain item inventory category or not.
        /// </summary>
        /// <param name="categoryID">The InventoryCategoryID that you wish to interrogate against the License File.</param>
        /// <returns>TRUE if the CategoryID is found within the License File's indexed inventory</returns>
        public bool CategoryIDexists(string categoryID)
        {
            if (m_CategoryID2DescriptionHash.ContainsKey(categoryID))
            {
                return true;
            }

            return false;
        }



        /// <summary>
        /// Lookup the description associated within the License File for an inventory item.
        /// </summary>
        /// <param name="itemID">The ItemID that you wish to obtain a description of.</param>
        /// <returns>Returns Empty String if the ItemID is not found inside the License File. Returns the ItemDescription if it is found.</returns>
        public string LookupItemsDescription(int itemID)
        {
            if (this.ItemIDexists(itemID))
            {
                return m_ItemID2DescriptionHash[itemID];
            }

            return "";
        }



        /// <summary>
        /// Lookup the name of the category associated within the License File for an inventory item.
        /// </summary>
        /// <param name="itemID">The ItemID that you wish to obtain the category name for.</param>
        /// <returns>Returns Empty String if the ItemID is not found inside the License File. Returns the ItemCategoryName if it is found.</returns>
        public string LookupItemsCategoryID(int itemID)
        {
            if (this.ItemIDexists(itemID))
            {
                return m_ItemID2CategoryIDHash[itemID];
            }


            return "";
        }

        /// <summary>
        /// Lookup the description associated within the License File for an inventory item category.
        /// </summary>
        /// <param name="itemID">The ItemID that you wish to obtain the category name for.</param>
        /// <returns>Returns Empty String if the ItemID is not found inside the License File. Returns the ItemCategoryDescription if it is found.</returns>
        public string LookupItemsCategoryDescription(int itemID)
        {
            if (this.ItemIDexists(itemID))
            {
                // The item's category ID is looked up first, and then that category's description.
                return m_CategoryID2DescriptionHash[this.LookupItemsCategoryID(itemID)];
            }


            return "";
        }

        /// <summary>
        /// Lookup the description for an inventory item category.
        /// </summary>
        /// <param name="categoryID">The CategoryID that you wish to obtain the category description for.</param>
        /// <returns>Returns Empty String if the categoryID is not found inside the License File.</returns>
        public string LookupCategorysDescription(string categoryID)
        {
            if (this.CategoryIDexists(categoryID))
            {
                return m_CategoryID2DescriptionHash[categoryID];
            }

            return "";
        }

        /// <summary>
        /// Queries the License File for every ItemID that it contains.
        /// This can be very useful for plugins that want to control access to certain functions when they are loaded.
        /// Each plugin could ask for a list of what ItemID's are inside the License File, then
        /// the plugin could disable menu items or enable access (or not) to certain functions based on whether or not
        /// particular ItemID's are present in the License File.
        /// </summary>
        /// <returns>An array of integers that represent the ItemID's in the License File.</returns>
        public int[] QueryALLitemIDs()
        {
            // The result is a copy in file order, with duplicates kept, so callers cannot change
            // the loaded inventory.
            List<int> myList = new List<int>();

            foreach (int itemID in m_Inventory)
            {
                myList.Add(itemID);
            }

            return myList.ToArray();
        }


        /// <summary>
        /// Queries the License File for every CategoryID that it contains.
        /// </summary>
        /// <returns>An array of ItemCategoryID's from the License File.</returns>
        public string[] QueryALLcategoryIDs()
        {
            List<string> myList = new List<string>();

            // The result is in dictionary enumeration order, one entry per category.
            foreach (string catID in m_CategoryID2DescriptionHash.Keys)
            {
                myList.Add(catID);
            }

            return myList.ToArray();
        }

        /// <summary>
        /// Returns an array of the ItemID's present in the License File that are organised within a certain ItemCategoryID.
        /// This may be useful as an addition to helping an end user, because this can be used to filter to only display,
        /// for example, the available "Evaluation" units that are indexed into a License File.
        /// </summary>
        /// <param name="categoryID">An ItemCategoryID string that you wish to query the License File for.</param>
        /// <returns>An array of integers that represent the ItemID's that are organised within the ItemCategoryID.
        /// If the ItemCategoryID did not exist in the License File for any of the indexed ItemID's, then this
        /// function will return an empty integer array (a zero length array of integers).</returns>
        public int[] QueryItemIDsByCategoryID(string categoryID)
        {
            List<int> myList = new List<int>();

            // A category with no description entry is treated as absent, even if items reference
            // it.
            if (!this.CategoryIDexists(categoryID))
            {
                return new int[0];
            }

            foreach (int itemID in m_Inventory)
            {
                // Items are taken from m_Inventory, so a duplicated ID appears as many times as it
                // occurs there.
                if (m_ItemID2CategoryIDHash[itemID] == categoryID)
                {
                    myList.Add(itemID);
                }
            }


            return myList.ToArray();
        }

        /// <summary>
        /// Queries the license file to find the first ItemID in the file that is contained under the ItemCategoryID.
        /// <para>
        /// Example use for this would be if you have ItemID's 100000,100001,100002,100003,100004, and 
        /// you have all of these ItemID's organised/contained under the ItemCategoryID "example_item".
        /// You might then want to interrogate the License File to find out whether the License File
        /// permits access to the ItemCategoryID "example_item", which would mean one of the selected
        /// ItemID's in the above example would be sufficient, and this function returns the first
        /// such ItemID in the inventory.
        /// </para>
        /// </summary>
        /// <param name="categoryID">The ItemCategoryID string to query for.</param>
        /// <param name="QueryResult">By reference parameter that will contain an ItemID is the ItemCategoryID is found in the License File. Otherwise it will contain -1.</param>
        /// <returns>False if the ItemCategoryID does not exist in the License File. True if the ItemCategoryID is found in the License File.</returns>
        public bool QueryFirstItemIDbyCategoryID(string categoryID, ref int QueryResult)
        {
            // This is set before any return, so the caller never sees its previous value.
            QueryResult = -1;

            if (!this.CategoryIDexists(categoryID))
            {
                //drop out with -1 if the categoryID didnt even exist
                return false;
            }


            // "First" means earliest in m_Inventory order, which is the order of the file or of
            // the AddToInventory calls.
            foreach (int itemID in m_Inventory)
            {
                if (m_ItemID2CategoryIDHash[itemID] == categoryID)
                {
                    //we have discovered we have SOME ItemID under the CategoryID, drop out with the value for the ItemID
                    QueryResult = itemID;
                    return true;
                }
            }

            //no ItemID was found under the CategoryID
            return false;
        }


    }
}
