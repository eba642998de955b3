/*
 * Keeps an application's licensing settings and registration state. It also emails purchase and
 * subscription notices over SMTP, stores payment-notification key/value pairs in SQL Server
 * tables, and exchanges machine-bound registration data with a web server through a WinForms
 * WebBrowser. On the outbound path, GetInfo supplies the volume serial, CPU id and MAC address,
 * which are joined into newline-separated KEY=value text, encrypted by RSACrypt with app_name as
 * its first argument, URL-encoded and appended to TargetURLBase. After navigation,
 * BrowserNavigated cuts the registration code out of the returned page and writes it to an XML
 * file under the per-user folder that SetEnvironment builds, and LoadRegCode reads the Info
 * element of that file back. The three database methods take parallel Keys/Vals arrays, where
 * Vals[i] is the value for Keys[i], and return string arrays echoing chosen fields plus the SQL
 * text they ran.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Management;
using System.IO;
using System.Data.SqlClient;
using MachineInfo;
using System.Net.Mail;

namespace ZendaTec
{
    /// <summary>
    /// Instance state is plain public fields and properties with no locking, so one instance is
    /// meant to be set up (AppName, TargetURLBase, RegCodeFile, AppCompanyName) and then driven by
    /// one caller at a time; the database and email methods use only their arguments and could run
    /// without any of that setup.
    /// </summary>
    public class AppRegistration
    {
        //
        // App Registration Information
        //
        #region App Registration Information

        private int trial_days_totals;
        public int TrialDaysTotals
        {
            get { return trial_days_totals; }
            set { trial_days_totals = value; }
        }

        /// <summary>
        /// File name of the stored registration code. LoadRegCode reads it from HomePath and
        /// BrowserNavigated writes it there, so it must be set before either runs. If it is left
        /// null, string concatenation treats it as empty and the path becomes the folder itself.
        /// </summary>
        private string reg_code_file;
        public string RegCodeFile
        {
            get { return reg_code_file; }
            set { reg_code_file = value; }
        }

        /// <summary>
        /// Base address that SendAppRegistrationCodeToServer and GetFreeTrial extend with
        /// "?RegCode=" or "?RegInfo=" plus the encoded payload. A '?' is always added, so a base
        /// that already carries a query string would end up with two.
        /// </summary>
        private string target_url_base;
        public string TargetURLBase
        {
            get { return target_url_base; }
            set { target_url_base = value; }
        }

        /// <summary>
        /// Passed as the first argument to RSACrypt.EncryptData in both outbound methods, so it
        /// needs a value before either of them is called.
        /// </summary>
        private string app_name;
        public string AppName
        {
            get { return app_name; }
            set { app_name = value; }
        }

        private string registration_info;
        public string RegistrationInfo
        {
            get { return registration_info; }
            set { registration_info = value; }
        }

        private string unregistered_info;
        public string UnregisteredInfo
        {
            get { return unregistered_info; }
            set { unregistered_info = value; }
        }

        private string purchase_page;
        public string PurchasePage
        {
            get { return purchase_page; }
            set { purchase_page = value; }
        }

        private System.Drawing.Bitmap app_logo_image;
        public System.Drawing.Bitmap AppLogoImage
        {
            get { return app_logo_image; }
            set { app_logo_image = value; }
        }

        private System.Drawing.Icon app_icon_image;
        public System.Drawing.Icon AppIconImage
        {
            get { return app_icon_image; }
            set { app_icon_image = value; }
        }
        #endregion

        /// <summary>
        /// Used as the last folder name in SetEnvironment. Changing it moves the directory where
        /// the registration code file is written and looked up, and a file saved under the old name
        /// is no longer found.
        /// </summary>
        private string app_company_name = "LorsaRix";
        public string AppCompanyName
        {
            get { return app_company_name; }
            set { app_company_name = value; }
        }
        // Registration
        public bool Registered = true;
        /// <summary>
        /// CheckRegistration resets this to false and overwrites Registered above with its own
        /// local result on every call, so values set here by a caller do not survive that call.
        /// </summary>
        public bool Expired = false;
        public string RegisteredName = "lorsaRix";
        public string RegisteredEmail = "info@lorsarix.example";

        /// <summary>
        /// SendAppRegistrationCodeToServer and GetFreeTrial declare locals with these same names,
        /// so they collect machine data without filling these fields; the fields keep whatever a
        /// caller assigns.
        /// </summary>
        public string SN = "";
        public string CPUId = "";
        public string MACAddress = "";
        public string RegistrationType = "Pro";
        public string RegistrationDateStartString="";
        public DateTime RegistrationDateStart = DateTime.Now;
        public DateTime DateNow = DateTime.Now;
        /// <summary>
        /// The outbound methods build their payload in a local of the same name, so this field is
        /// not filled by them.
        /// </summary>
        public String RegisterAppInfo="";
        public int TrialDaysLeft = 0;
        public int TrialDay = 3000;
        public string TrialDayInfo = "";

        /// <summary>
        /// Per-user folder ending in a backslash, filled only by SetEnvironment. Until that runs it
        /// is empty, and a path like HomePath + file resolves against the process working directory
        /// instead.
        /// </summary>
        public string HomePath = "";
        public void SetEnvironment()
        {
            string HomePath1 = System.Environment.GetEnvironmentVariable("HOMEPATH");
            string HomeDrive = System.Environment.GetEnvironmentVariable("HOMEDRIVE");
            HomePath = HomeDrive + HomePath1 + "\\" + app_company_name + "\\";
            // CreateDirectory succeeds without change when the folder already exists, which is why
            // every file-touching method can call SetEnvironment again. Any other failure, such as
            // access denied, is rethrown to the caller.
            try
            {
                System.IO.Directory.CreateDirectory(HomePath);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Returns HOMEPATH alone, without the drive or company folder, unlike the HomePath field.
        /// Joining it with GetHomeDrive gives the base that SetEnvironment starts from.
        /// </summary>
        public string GetHomePath()
        {
            string HomePath = System.Environment.GetEnvironmentVariable("HOMEPATH");
            return HomePath;
        }
        /// <summary>
        /// Returns HOMEDRIVE alone, or null if the variable is not set.
        /// </summary>
        public string GetHomeDrive()
        {
            string HomeDrive = System.Environment.GetEnvironmentVariable("HOMEDRIVE");
            return HomeDrive;
        }

        //
        // Registration Messages Info Forms
        //
        // !!!!!MESSAGES PART!!!!!
        public void AppTrial()
        {
        }


        public void AppExpired()
        {
        }

        public void FeatureDisabled()
        {
        }
        public void FeatureDisabled(string InfoText)
        {
        }

        public void GetNewRegistration()
        {
        }
        //
        public void RegisterNow()
        {
        }
        /// <summary>
        /// Emails the buyer the code they entered, which is the transaction id passed in, with a
        /// blind copy to a fixed admin address. The port string goes through Convert.ToInt32, so a
        /// non-numeric port throws inside the try. That failure, like a malformed address or a
        /// failed send, is caught and dropped, and the caller gets no sign of whether the mail went
        /// out.
        /// </summary>
        public void SendRegistrationCodeToUser(string AdminEmail, string SMTPClientAdminUserName, string SMTPClientAdminUserPassword, string SMTPClientHost, string SMTPClientPort, string PayerEmail, string FirstName, string TransactionID, int Quantity)
        {
            try
            {
                SmtpClient client = new SmtpClient();
                MailMessage msg = new MailMessage();
                client.Host = SMTPClientHost;
                client.Port = Convert.ToInt32(SMTPClientPort);
                client.Credentials = new System.Net.NetworkCredential(SMTPClientAdminUserName, SMTPClientAdminUserPassword);
                MailAddress from = new MailAddress(AdminEmail);
                msg.From = from;
                msg.To.Add(new MailAddress(PayerEmail));
                msg.Subject = "LorsaRix Registration Info";
                msg.Bcc.Add(new MailAddress("admin@lorsarix.example"));
                msg.IsBodyHtml = false;
                string Message = "Dear " + FirstName + ",\n\n";
                Message += "Thank you for purchasing from LorsaRix.\n\n";
                Message += "Your registration code is: " + TransactionID + "\n";
                // Picks the singular wording for 1 and also for 0 or negative counts, so Quantity
                // 1 gives "1 computer." and Quantity 3 gives "3 computers.".
                if (Quantity <= 1)
                {
                    Message += "This code may be used on " + Quantity.ToString() + " computer.\n\n";
                }
                else
                {
                    Message += "This code may be used on " + Quantity.ToString() + " computers.\n\n";
                }
                Message += "We appreciate your business.\n\n";
                Message += "LorsaRix, LLC";
                msg.Body = Message;
                client.Send(msg);
            }
            catch 
            {
                // Do nothing for now...
            }
        }
        /// <summary>
        /// Sends a plain-text welcome mail with the same SMTP setup as SendRegistrationCodeToUser.
        /// SubUserName is used both as the recipient address and as the login in the body, so it
        /// must parse as an email address or MailAddress throws. That exception, like every other
        /// one here, is swallowed by the empty catch.
        /// </summary>
        public void SendWelcomeLetterToSubscriber(string AdminEmail, string SMTPClientAdminUserName, string SMTPClientAdminUserPassword, string SMTPClientHost, string SMTPClientPort, string SubUserName, string FirstName, string SubPassword)
        {
            try
            {
                SmtpClient client = new SmtpClient();
                MailMessage msg = new MailMessage();
                client.Host = SMTPClientHost;
                client.Port = Convert.ToInt32(SMTPClientPort);
                client.Credentials = new System.Net.NetworkCredential(SMTPClientAdminUserName, SMTPClientAdminUserPassword);
                MailAddress from = new MailAddress(AdminEmail);
                msg.From = from;
                msg.To.Add(new MailAddress(SubUserName));
                msg.Subject = "LorsaRix Subscription Info";
                msg.Bcc.Add(new MailAddress("admin@lorsarix.example"));
                msg.IsBodyHtml = false;
                string Message = "Dear " + FirstName + ",\n\n";
                Message += "Thank you for subscribing to LorsaRix.\n\n";
                Message += "Your Login is: " + SubUserName + "\n";
                Message += "Your Password is: " + SubPassword + "\n\n";
                Message += "Please login and change your password:\n";
                Message += "https://app.lorsarix.example/site/Login.aspx\n\n";
                Message += "We appreciate your business.\n\n";
                Message += "LorsaRix, LLC";
                msg.Body = Message;
                client.Send(msg);
            }
            catch
            {
                // Do nothing for now...
            }
        }
        /// <summary>
        /// Binds every column as a string parameter, so SQL Server converts to the column types
        /// itself. Null becomes an empty string because ADO.NET treats a parameter whose value is
        /// null as not supplied, and the command would fail. Missing item fields in AddToItemsDB
        /// rely on this.
        /// </summary>
        private static void AddParameter(SqlCommand cmd, string name, string value)
        {
            cmd.Parameters.AddWithValue(name, value ?? "");
        }
        /// <summary>
        /// Copies subscription fields out of the parallel arrays, inserts one row into dbo.rt_subs,
        /// and returns {txn_id, transaction_subject, first_name, payer_email, SQL text}. Vals must
        /// be at least as long as Keys, or the loop throws before any database work. That throw
        /// happens outside the try, so it reaches the caller.
        /// </summary>
        public string[] AddToSubsDB(string[] Keys, string[] Vals, string ConnStr)
        {
            // Five fixed slots: indexes 0 to 3 echo fields and index 4 holds the command text.
            // Callers index into this array by position.
            string[] results = new string[] { "", "", "", "", "" };
            // Subscription Variables
            string txn_id = "";
            string txn_type = ""; 
            string transaction_subject = ""; 
            string product_name = ""; 
            string profile_status = ""; 
            string payment_date = "" ;
            string next_payment_date = ""; 
            string payer_email = ""; 
            string first_name = ""; 
            string last_name = ""; 
            string address_name = ""; 
            string address_street = ""; 
            string address_city = ""; 
            string address_state = ""; 
            string address_zip = ""; 
            string address_country = ""; 
            string address_country_code = ""; 
            string address_status = ""; 
            string residence_country = ""; 
            string period_type = ""; 
            string payment_cycle = ""; 
            string payer_status = ""; 
            string business = ""; 
            string receiver_email = ""; 
            string currency_code = ""; 
            string mc_currency = ""; 
            string initial_payment_amount = ""; 
            string amount = ""; 
            string amount_per_cycle = ""; 
            string tax = ""; 
            string mc_gross = ""; 
            string mc_fee = ""; 
            string outstanding_balance = ""; 
            string payment_status = ""; 
            string payment_type = ""; 
            string payment_fee = ""; 
            string payment_gross = ""; 
            string shipping = ""; 
            string protection_eligibility = ""; 
            string payer_id = ""; 
            string charset = ""; 
            string recurring_payment_id = ""; 
            string notify_version = ""; 
            string verify_sign = ""; 
            string receiver_id = ""; 
            string product_type = ""; 
            string time_created = ""; 
            string ipn_track_id = "";
            DateTime Now = DateTime.Now;

            // Matches keys exactly and case-sensitively. Keys that are not listed are ignored, a
            // missing key leaves its field "", and a repeated key keeps its last value. For
            // example, Keys {"txn_id","first_name","txn_id"} with Vals {"A","Bo","C"} gives txn_id
            // "C" and first_name "Bo".
            for (int i = 0; i < Keys.Length; i++)
            {
                if (Keys[i] == "txn_id"){txn_id = Vals[i];}
                if (Keys[i] == "txn_type"){txn_type = Vals[i];}
                if (Keys[i] == "transaction_subject") { transaction_subject = Vals[i]; } 
                if (Keys[i] == "product_name") { product_name = Vals[i]; } 
                if (Keys[i] == "profile_status") { profile_status = Vals[i]; } 
                if (Keys[i] == "payment_date") { payment_date = Vals[i]; } 
                if (Keys[i] == "next_payment_date") { next_payment_date = Vals[i]; } 
                if (Keys[i] == "payer_email") { payer_email = Vals[i]; } 
                if (Keys[i] == "first_name") { first_name = Vals[i]; } 
                if (Keys[i] == "last_name") { last_name = Vals[i]; } 
                if (Keys[i] == "address_name") { address_name = Vals[i]; } 
                if (Keys[i] == "address_street") { address_street = Vals[i]; } 
                if (Keys[i] == "address_city") { address_city = Vals[i]; } 
                if (Keys[i] == "address_state") { address_state = Vals[i]; } 
                if (Keys[i] == "address_zip") { address_zip = Vals[i]; } 
                if (Keys[i] == "address_country") { address_country = Vals[i]; } 
                if (Keys[i] == "address_country_code") { address_country_code = Vals[i]; } 
                if (Keys[i] == "address_status") { address_status = Vals[i]; } 
                if (Keys[i] == "residence_country") { residence_country = Vals[i]; } 
                if (Keys[i] == "period_type") { period_type = Vals[i]; } 
                if (Keys[i] == "payment_cycle") { payment_cycle = Vals[i]; } 
                if (Keys[i] == "payer_status") { payer_status = Vals[i]; } 
                if (Keys[i] == "business") { business = Vals[i]; } 
                if (Keys[i] == "receiver_email") { receiver_email = Vals[i]; } 
                if (Keys[i] == "currency_code") { currency_code = Vals[i]; } 
                if (Keys[i] == "mc_currency") { mc_currency = Vals[i]; } 
                if (Keys[i] == "initial_payment_amount") { initial_payment_amount = Vals[i]; } 
                if (Keys[i] == "amount") { amount = Vals[i]; } 
                if (Keys[i] == "amount_per_cycle") { amount_per_cycle = Vals[i]; } 
                if (Keys[i] == "tax") { tax = Vals[i]; } 
                if (Keys[i] == "mc_gross") { mc_gross = Vals[i]; } 
                if (Keys[i] == "mc_fee") { mc_fee = Vals[i]; } 
                if (Keys[i] == "outstanding_balance") { outstanding_balance = Vals[i]; } 
                if (Keys[i] == "payment_status") { payment_status = Vals[i]; } 
                if (Keys[i] == "payment_type") { payment_type = Vals[i]; } 
                if (Keys[i] == "payment_fee") { payment_fee = Vals[i]; } 
                if (Keys[i] == "payment_gross") { payment_gross = Vals[i]; } 
                if (Keys[i] == "shipping") { shipping = Vals[i]; } 
                if (Keys[i] == "protection_eligibility") { protection_eligibility = Vals[i]; } 
                if (Keys[i] == "payer_id") { payer_id = Vals[i]; } 
                if (Keys[i] == "charset") { charset = Vals[i]; } 
                if (Keys[i] == "recurring_payment_id") { recurring_payment_id = Vals[i]; } 
                if (Keys[i] == "notify_version") { notify_version = Vals[i]; } 
                if (Keys[i] == "verify_sign") { verify_sign = Vals[i]; } 
                if (Keys[i] == "receiver_id") { receiver_id = Vals[i]; } 
                if (Keys[i] == "product_type") { product_type = Vals[i]; } 
                if (Keys[i] == "time_created") { time_created = Vals[i]; } 
                if (Keys[i] == "ipn_track_id") { ipn_track_id = Vals[i]; } 
 
            }
            // Results are filled before the insert, so the caller gets them even when the database
            // step fails silently.
            results[0] = txn_id;
            results[1] = transaction_subject;
            results[2] = first_name;
            results[3] = payer_email;

            // Build the SQL insert
            string sqlCmd = "";
            // The column list and the VALUES placeholders pair by position, 48 of each, matching
            // the 48 AddParameter calls below. Adding a field means editing all three lists and
            // the key loop in the same order.
            sqlCmd += "INSERT INTO [dbo].[rt_subs] ";
            sqlCmd += "([txn_id]";
            sqlCmd += ",[txn_type]";
            sqlCmd += ",[transaction_subject]";
            sqlCmd += ",[product_name]";
            sqlCmd += ",[profile_status]";
            sqlCmd += ",[payment_date]";
            sqlCmd += ",[next_payment_date]";
            sqlCmd += ",[payer_email]";
            sqlCmd += ",[first_name]";
            sqlCmd += ",[last_name]";
            sqlCmd += ",[address_name]";
            sqlCmd += ",[address_street]";
            sqlCmd += ",[address_city]";
            sqlCmd += ",[address_state]";
            sqlCmd += ",[address_zip]";
            sqlCmd += ",[address_country]";
            sqlCmd += ",[address_country_code]";
            sqlCmd += ",[address_status]";
            sqlCmd += ",[residence_country]";
            sqlCmd += ",[period_type]";
            sqlCmd += ",[payment_cycle]";
            sqlCmd += ",[payer_status]";
            sqlCmd += ",[business]";
            sqlCmd += ",[receiver_email]";
            sqlCmd += ",[currency_code]";
            sqlCmd += ",[mc_currency]";
            sqlCmd += ",[initial_payment_amount]";
            sqlCmd += ",[amount]";
            sqlCmd += ",[amount_per_cycle]";
            sqlCmd += ",[tax]";
            sqlCmd += ",[mc_gross]";
            sqlCmd += ",[mc_fee]";
            sqlCmd += ",[outstanding_balance]";
            sqlCmd += ",[payment_status]";
            sqlCmd += ",[payment_type]";
            sqlCmd += ",[payment_fee]";
            sqlCmd += ",[payment_gross]";
            sqlCmd += ",[shipping]";
            sqlCmd += ",[protection_eligibility]";
            sqlCmd += ",[payer_id]";
            sqlCmd += ",[charset]";
            sqlCmd += ",[recurring_payment_id]";
            sqlCmd += ",[notify_version]";
            sqlCmd += ",[verify_sign]";
            sqlCmd += ",[receiver_id]";
            sqlCmd += ",[product_type]";
            sqlCmd += ",[time_created]";
            sqlCmd += ",[ipn_track_id])";
 
            // SQL Server accepts VALUES directly after the closing parenthesis, so no space is
            // needed between them.
            sqlCmd += "VALUES";
            sqlCmd += "(@txn_id,";
            sqlCmd += "@txn_type,";
            sqlCmd += "@transaction_subject,";
            sqlCmd += "@product_name,";
            sqlCmd += "@profile_status,";
            sqlCmd += "@payment_date,";
            sqlCmd += "@next_payment_date,";
            sqlCmd += "@payer_email,";
            sqlCmd += "@first_name,";
            sqlCmd += "@last_name,";
            sqlCmd += "@address_name,";
            sqlCmd += "@address_street,";
            sqlCmd += "@address_city,";
            sqlCmd += "@address_state,";
            sqlCmd += "@address_zip,";
            sqlCmd += "@address_country,";
            sqlCmd += "@address_country_code,";
            sqlCmd += "@address_status,";
            sqlCmd += "@residence_country,";
            sqlCmd += "@period_type,";
            sqlCmd += "@payment_cycle,";
            sqlCmd += "@payer_status,";
            sqlCmd += "@business,";
            sqlCmd += "@receiver_email,";
            sqlCmd += "@currency_code,";
            sqlCmd += "@mc_currency,";
            sqlCmd += "@initial_payment_amount,";
            sqlCmd += "@amount,";
            sqlCmd += "@amount_per_cycle,";
            sqlCmd += "@tax,";
            sqlCmd += "@mc_gross,";
            sqlCmd += "@mc_fee,";
            sqlCmd += "@outstanding_balance,";
            sqlCmd += "@payment_status,";
            sqlCmd += "@payment_type,";
            sqlCmd += "@payment_fee,";
            sqlCmd += "@payment_gross,";
            sqlCmd += "@shipping,";
            sqlCmd += "@protection_eligibility,";
            sqlCmd += "@payer_id,";
            sqlCmd += "@charset,";
            sqlCmd += "@recurring_payment_id,";
            sqlCmd += "@notify_version,";
            sqlCmd += "@verify_sign,";
            sqlCmd += "@receiver_id,";
            sqlCmd += "@product_type,";
            sqlCmd += "@time_created,";
            sqlCmd += "@ipn_track_id)";
            // Holds the parameterized text with placeholders, not the bound values, so it shows
            // the shape of the statement but not what was stored.
            results[4] = sqlCmd;

            // Open, parameter binding and execution all sit in one try whose catch is empty. A
            // failed connection or insert returns the same array as a successful one. Close in
            // finally runs in both cases and is allowed on a connection that never opened.
            SqlConnection conn = new SqlConnection(ConnStr);
            try
            {
                conn.Open();
                SqlCommand cmd = new SqlCommand(sqlCmd, conn);
                AddParameter(cmd, "@txn_id", txn_id);
                AddParameter(cmd, "@txn_type", txn_type);
                AddParameter(cmd, "@transaction_subject", transaction_subject);
                AddParameter(cmd, "@product_name", product_name);
                AddParameter(cmd, "@profile_status", profile_status);
                AddParameter(cmd, "@payment_date", payment_date);
                AddParameter(cmd, "@next_payment_date", next_payment_date);
                AddParameter(cmd, "@payer_email", payer_email);
                AddParameter(cmd, "@first_name", first_name);
                AddParameter(cmd, "@last_name", last_name);
                AddParameter(cmd, "@address_name", address_name);
                AddParameter(cmd, "@address_street", address_street);
                AddParameter(cmd, "@address_city", address_city);
                AddParameter(cmd, "@address_state", address_state);
                AddParameter(cmd, "@address_zip", address_zip);
                AddParameter(cmd, "@address_country", address_country);
                AddParameter(cmd, "@address_country_code", address_country_code);
                AddParameter(cmd, "@address_status", address_status);
                AddParameter(cmd, "@residence_country", residence_country);
                AddParameter(cmd, "@period_type", period_type);
                AddParameter(cmd, "@payment_cycle", payment_cycle);
                AddParameter(cmd, "@payer_status", payer_status);
                AddParameter(cmd, "@business", business);
                AddParameter(cmd, "@receiver_email", receiver_email);
                AddParameter(cmd, "@currency_code", currency_code);
                AddParameter(cmd, "@mc_currency", mc_currency);
                AddParameter(cmd, "@initial_payment_amount", initial_payment_amount);
                AddParameter(cmd, "@amount", amount);
                AddParameter(cmd, "@amount_per_cycle", amount_per_cycle);
                AddParameter(cmd, "@tax", tax);
                AddParameter(cmd, "@mc_gross", mc_gross);
                AddParameter(cmd, "@mc_fee", mc_fee);
                AddParameter(cmd, "@outstanding_balance", outstanding_balance);
                AddParameter(cmd, "@payment_status", payment_status);
                AddParameter(cmd, "@payment_type", payment_type);
                AddParameter(cmd, "@payment_fee", payment_fee);
                AddParameter(cmd, "@payment_gross", payment_gross);
                AddParameter(cmd, "@shipping", shipping);
                AddParameter(cmd, "@protection_eligibility", protection_eligibility);
                AddParameter(cmd, "@payer_id", payer_id);
                AddParameter(cmd, "@charset", charset);
                AddParameter(cmd, "@recurring_payment_id", recurring_payment_id);
                AddParameter(cmd, "@notify_version", notify_version);
                AddParameter(cmd, "@verify_sign", verify_sign);
                AddParameter(cmd, "@receiver_id", receiver_id);
                AddParameter(cmd, "@product_type", product_type);
                AddParameter(cmd, "@time_created", time_created);
                AddParameter(cmd, "@ipn_track_id", ipn_track_id);
                cmd.ExecuteNonQuery();
            }
            catch
            {
                // Do nothing for now..
            }
            finally
            {
                conn.Close();
            }
            

            return results;
        }
        /// <summary>
        /// Stores one payment notification in rt_paypal_sales and returns {first_name, payer_email,
        /// SQL text}. Unlike AddToSubsDB, amount-like fields (mc_gross, tax, mc_fee, counts, fees)
        /// default to "0" rather than "", so an absent amount is stored as the text "0". That gives
        /// numeric columns a value that converts.
        /// </summary>
        public string[] AddToSalesDB(string[] Keys, string[] Vals, string ConnStr)
        {
            // Output results:
            string[] results = new string[] { "", "", "" };

            // Collects every pair, including keys the method does not recognise, as "key=value\n"
            // lines. For example, {"txn_id","x"} with {"A1","7"} gives "txn_id=A1\nx=7\n". It is
            // stored in all_data so no field of the notification is lost.
            string AllWriter = "";
            string txn_id = "";
            string mc_gross = "0";
            string address_status = "";
            string tax = "0";
            string payer_id = "";
            string address_street = "";
            string payment_date = "";
            string payment_status = "";
            string charset = "";
            string address_zip = "";
            string mc_shipping = "0";
            string mc_handling = "0";
            string first_name = "";
            string mc_fee = "0";
            string address_country_code = "";
            string address_name = "";
            string custom = "";
            string payer_status = "";
            string business = "";
            string address_country = "";
            string num_cart_items = "0";
            string address_city = "";
            string payer_email = "";
            string payment_type = "";
            string last_name = "";
            string address_state = "";
            string receiver_email = "";
            string payment_fee = "0";
            string receiver_id = "";
            string txn_type = "";
            string mc_currency = "";
            string residence_country = "";
            string payment_gross = "0";
            // Only use is server_date, where ToString formats it by the current culture. The
            // stored text therefore depends on the server's regional settings, not on
            // payment_date.
            DateTime Now = DateTime.Now;
            // PayPal Sales Variables

            for (int i = 0; i < Keys.Length; i++)
            {
                AllWriter = AllWriter + Keys[i] + "=" + Vals[i] + "\n";
                if (Keys[i] == "txn_id") { txn_id = Vals[i]; }
                if (Keys[i] == "mc_gross") { mc_gross = Vals[i]; }
                if (Keys[i] == "address_status") { address_status = Vals[i]; }
                if (Keys[i] == "tax") { tax = Vals[i]; }
                if (Keys[i] == "payer_id") { payer_id = Vals[i]; }
                if (Keys[i] == "address_street") { address_street = Vals[i]; }
                if (Keys[i] == "payment_date") { payment_date = Vals[i]; }
                if (Keys[i] == "payment_status") { payment_status = Vals[i]; }
                if (Keys[i] == "charset") { charset = Vals[i]; }
                if (Keys[i] == "address_zip") { address_zip = Vals[i]; }
                if (Keys[i] == "mc_shipping") { mc_shipping = Vals[i]; }
                if (Keys[i] == "mc_handling") { mc_handling = Vals[i]; }
                if (Keys[i] == "first_name") { first_name = Vals[i]; }
                if (Keys[i] == "mc_fee") { mc_fee = Vals[i]; }
                if (Keys[i] == "address_country_code") { address_country_code = Vals[i]; }
                if (Keys[i] == "address_name") { address_name = Vals[i]; }
                if (Keys[i] == "custom") { custom = Vals[i]; }
                if (Keys[i] == "payer_status") { payer_status = Vals[i]; }
                if (Keys[i] == "business") { business = Vals[i]; }
                if (Keys[i] == "address_country") { address_country = Vals[i]; }
                if (Keys[i] == "num_cart_items") { num_cart_items = Vals[i]; }
                if (Keys[i] == "address_city") { address_city = Vals[i]; }
                if (Keys[i] == "payer_email") { payer_email = Vals[i]; }
                if (Keys[i] == "payment_type") { payment_type = Vals[i]; }
                if (Keys[i] == "last_name") { last_name = Vals[i]; }
                if (Keys[i] == "address_state") { address_state = Vals[i]; }
                if (Keys[i] == "receiver_email") { receiver_email = Vals[i]; }
                if (Keys[i] == "payment_fee") { payment_fee = Vals[i]; }
                if (Keys[i] == "receiver_id") { receiver_id = Vals[i]; }
                if (Keys[i] == "txn_type") { txn_type = Vals[i]; }
                if (Keys[i] == "mc_currency") { mc_currency = Vals[i]; }
                if (Keys[i] == "residence_country") { residence_country = Vals[i]; }
                if (Keys[i] == "payment_gross") { payment_gross = Vals[i]; }
            }

            results[0] = first_name;
            results[1] = payer_email;

            // Build the SQL insert
            string sqlCmd = "";
            // 35 columns pair by position with 35 placeholders and 35 AddParameter calls. all_data
            // and server_date are computed here rather than read from a key.
            sqlCmd += "INSERT INTO [rt_paypal_sales] ";
            sqlCmd += "([all_data]";
            sqlCmd += ",[txn_id]";
            sqlCmd += ",[mc_gross]";
            sqlCmd += ",[address_status]";
            sqlCmd += ",[tax]";
            sqlCmd += ",[payer_id]";
            sqlCmd += ",[address_street]";
            sqlCmd += ",[payment_date]";
            sqlCmd += ",[server_date]";
            sqlCmd += ",[payment_status]";
            sqlCmd += ",[charset]";
            sqlCmd += ",[address_zip]";
            sqlCmd += ",[mc_shipping]";
            sqlCmd += ",[mc_handling]";
            sqlCmd += ",[first_name]";
            sqlCmd += ",[mc_fee]";
            sqlCmd += ",[address_country_code]";
            sqlCmd += ",[address_name]";
            sqlCmd += ",[custom]";
            sqlCmd += ",[payer_status]";
            sqlCmd += ",[business]";
            sqlCmd += ",[address_country]";
            sqlCmd += ",[num_cart_items]";
            sqlCmd += ",[address_city]";
            sqlCmd += ",[payer_email]";
            sqlCmd += ",[payment_type]";
            sqlCmd += ",[last_name]";
            sqlCmd += ",[address_state]";
            sqlCmd += ",[receiver_email]";
            sqlCmd += ",[payment_fee]";
            sqlCmd += ",[receiver_id]";
            sqlCmd += ",[txn_type]";
            sqlCmd += ",[mc_currency]";
            sqlCmd += ",[residence_country]";
            sqlCmd += ",[payment_gross])";
            sqlCmd += "VALUES";
            sqlCmd += "(@all_data,";
            sqlCmd += "@txn_id,";
            sqlCmd += "@mc_gross,";
            sqlCmd += "@address_status,";
            sqlCmd += "@tax,";
            sqlCmd += "@payer_id,";
            sqlCmd += "@address_street,";
            sqlCmd += "@payment_date,";
            sqlCmd += "@server_date,";
            sqlCmd += "@payment_status,";
            sqlCmd += "@charset,";
            sqlCmd += "@address_zip,";
            sqlCmd += "@mc_shipping,";
            sqlCmd += "@mc_handling,";
            sqlCmd += "@first_name,";
            sqlCmd += "@mc_fee,";
            sqlCmd += "@address_country_code,";
            sqlCmd += "@address_name,";
            sqlCmd += "@custom,";
            sqlCmd += "@payer_status,";
            sqlCmd += "@business,";
            sqlCmd += "@address_country,";
            sqlCmd += "@num_cart_items,";
            sqlCmd += "@address_city,";
            sqlCmd += "@payer_email,";
            sqlCmd += "@payment_type,";
            sqlCmd += "@last_name,";
            sqlCmd += "@address_state,";
            sqlCmd += "@receiver_email,";
            sqlCmd += "@payment_fee,";
            sqlCmd += "@receiver_id,";
            sqlCmd += "@txn_type,";
            sqlCmd += "@mc_currency,";
            sqlCmd += "@residence_country,";
            sqlCmd += "@payment_gross)";
            results[2] = sqlCmd;

            // Same connection handling as AddToSubsDB: errors are dropped and the connection is
            // closed in finally, so a failed insert cannot be told apart from a successful one
            // through the return value.
            SqlConnection conn = new SqlConnection(ConnStr);
            try
            {
                conn.Open();
                SqlCommand cmd = new SqlCommand(sqlCmd, conn);
                AddParameter(cmd, "@all_data", AllWriter);
                AddParameter(cmd, "@txn_id", txn_id);
                AddParameter(cmd, "@mc_gross", mc_gross);
                AddParameter(cmd, "@address_status", address_status);
                AddParameter(cmd, "@tax", tax);
                AddParameter(cmd, "@payer_id", payer_id);
                AddParameter(cmd, "@address_street", address_street);
                AddParameter(cmd, "@payment_date", payment_date);
                AddParameter(cmd, "@server_date", Now.ToString());
                AddParameter(cmd, "@payment_status", payment_status);
                AddParameter(cmd, "@charset", charset);
                AddParameter(cmd, "@address_zip", address_zip);
                AddParameter(cmd, "@mc_shipping", mc_shipping);
                AddParameter(cmd, "@mc_handling", mc_handling);
                AddParameter(cmd, "@first_name", first_name);
                AddParameter(cmd, "@mc_fee", mc_fee);
                AddParameter(cmd, "@address_country_code", address_country_code);
                AddParameter(cmd, "@address_name", address_name);
                AddParameter(cmd, "@custom", custom);
                AddParameter(cmd, "@payer_status", payer_status);
                AddParameter(cmd, "@business", business);
                AddParameter(cmd, "@address_country", address_country);
                AddParameter(cmd, "@num_cart_items", num_cart_items);
                AddParameter(cmd, "@address_city", address_city);
                AddParameter(cmd, "@payer_email", payer_email);
                AddParameter(cmd, "@payment_type", payment_type);
                AddParameter(cmd, "@last_name", last_name);
                AddParameter(cmd, "@address_state", address_state);
                AddParameter(cmd, "@receiver_email", receiver_email);
                AddParameter(cmd, "@payment_fee", payment_fee);
                AddParameter(cmd, "@receiver_id", receiver_id);
                AddParameter(cmd, "@txn_type", txn_type);
                AddParameter(cmd, "@mc_currency", mc_currency);
                AddParameter(cmd, "@residence_country", residence_country);
                AddParameter(cmd, "@payment_gross", payment_gross);
                cmd.ExecuteNonQuery();
            }
            catch
            {
                // Do nothing for now..
            }
            finally
            {
                conn.Close();
            }
            return results;
        }
        /// <summary>
        /// Writes one rt_paypal_items row per cart line and returns {txn_id, last quantity as an
        /// integer string, last SQL text}. Item fields come from numbered keys, and the count comes
        /// from num_cart_items, which defaults to "0". A transaction type of recurring_payment
        /// forces exactly one line.
        /// </summary>
        public string[] AddToItemsDB(string[] Keys, string[] Vals, string ConnStr)
        {
            // Output results:
            string[] results = new string[] { "", "", "" };

            string txn_id = "";
            string num_cart_items = "0";
            string txn_type = "";

            for (int i = 0; i < Keys.Length; i++)
            {
                if (Keys[i] == "txn_id"){txn_id = Vals[i];}
                if (Keys[i] == "num_cart_items"){num_cart_items = Vals[i];}
                if (Keys[i] == "txn_type") { txn_type = Vals[i]; }
            }
            string Key = "";
            Key = txn_id;
            // Parsed outside any try, so a non-numeric num_cart_items throws to the caller before
            // anything is written. A missing key keeps the default "0", so no rows are inserted. A
            // negative count makes the array allocations below throw.
            int Numb_Of_Items = Convert.ToInt32(num_cart_items);
            if (txn_type == "recurring_payment") { Numb_Of_Items = 1; }
            // Items variables
            string[] item_number = new string[Numb_Of_Items];
            string[] mc_handling = new string[Numb_Of_Items];
            string[] mc_shipping = new string[Numb_Of_Items];
            string[] item_name = new string[Numb_Of_Items];
            string[] quantity = new string[Numb_Of_Items];
            string[] mc_gross = new string[Numb_Of_Items];
            // Keys are 1-based: item 0 looks up "item_number1", "item_name1", "quantity1" and so
            // on. mc_gross alone uses an underscore, as in "mc_gross_1". A recurring payment must
            // therefore send its single item under the "1" suffix.
            for (int Numb = 0; Numb < Numb_Of_Items; Numb++)
            {
                string Key_item_number = "item_number" + (Numb+1).ToString();
                string Key_mc_handling = "mc_handling" + (Numb+1).ToString();
                string Key_mc_shipping = "mc_shipping" + (Numb+1).ToString();
                string Key_item_name = "item_name" + (Numb+1).ToString();
                string Key_quantity = "quantity" + (Numb+1).ToString();
                string Key_mc_gross = "mc_gross_" + (Numb+1).ToString();
                // Rescans all keys for each item, so the work grows with items × keys. A key that
                // is never found leaves its slot null, and AddParameter later stores it as "".
                for (int i = 0; i < Keys.Length; i++)
                {
                    if (Keys[i] == Key_item_number) { item_number[Numb] = Vals[i]; }
                    if (Keys[i] == Key_mc_handling) { mc_handling[Numb] = Vals[i]; }
                    if (Keys[i] == Key_mc_shipping) { mc_shipping[Numb] = Vals[i]; }
                    if (Keys[i] == Key_item_name) { item_name[Numb] = Vals[i]; }
                    if (Keys[i] == Key_quantity) { quantity[Numb] = Vals[i]; }
                    if (Keys[i] == Key_mc_gross) { mc_gross[Numb] = Vals[i]; }
                }
            }

            // Build the SQL inserts
            string sqlCmd = "";
            SqlConnection conn;
            conn = new SqlConnection(ConnStr);
            try
            {
                conn.Open();
                // All inserts share one open connection with no transaction. If item 3 of 5 fails,
                // items 1 and 2 stay written and items 3 to 5 are skipped, because the exception
                // leaves the loop and is caught below.
                for (int Numb = 0; Numb < Numb_Of_Items; Numb++)
                {
                    sqlCmd = "";
                    sqlCmd += "INSERT INTO [rt_paypal_items] ";
                    sqlCmd += "([txn_id]";
                    sqlCmd += ",[item_number]";
                    sqlCmd += ",[mc_handling]";
                    sqlCmd += ",[mc_shipping]";
                    sqlCmd += ",[item_name]";
                    sqlCmd += ",[quantity]";
                    sqlCmd += ",[mc_gross])";
                    sqlCmd += "VALUES";
                    sqlCmd += "(@txn_id,";
                    sqlCmd += "@item_number,";
                    sqlCmd += "@mc_handling,";
                    sqlCmd += "@mc_shipping,";
                    sqlCmd += "@item_name,";
                    sqlCmd += "@quantity,";
                    sqlCmd += "@mc_gross)";
                    // Convert.ToInt32 returns 0 for a null quantity, so a missing quantity reports
                    // "0". Text such as "2.5" throws before this item's insert runs, which ends
                    // the loop. After a full run this slot holds the last item's quantity, for
                    // example "2" when the final line had quantity 2.
                    results[1] = Convert.ToInt32(quantity[Numb]).ToString();

                    results[2] = sqlCmd;
                    SqlCommand cmd = new SqlCommand(sqlCmd, conn);
                    AddParameter(cmd, "@txn_id", txn_id);
                    AddParameter(cmd, "@item_number", item_number[Numb]);
                    AddParameter(cmd, "@mc_handling", mc_handling[Numb]);
                    AddParameter(cmd, "@mc_shipping", mc_shipping[Numb]);
                    AddParameter(cmd, "@item_name", item_name[Numb]);
                    AddParameter(cmd, "@quantity", quantity[Numb]);
                    AddParameter(cmd, "@mc_gross", mc_gross[Numb]);
                    cmd.ExecuteNonQuery();
                }
            }
            catch 
            {
                // Do nothing for now..
            }
            finally
            {
                conn.Close();
            }
            // Set after the try, so txn_id is returned even when parsing or inserts failed
            // partway.
            results[0] = Key;
            return results;
        }//

        /// <summary>
        /// Builds "SN=…\nCI=…\nMA=…\nRC=&lt;code&gt;\n" from the C: volume serial, CPU id and MAC
        /// address, encrypts it, and sends it as the RegCode query value. WebBrowser.Navigate
        /// returns before the page loads, so the server's reply is handled later, when the same
        /// browser is passed to BrowserNavigated.
        /// </summary>
        public void SendAppRegistrationCodeToServer(string RegistrationCode, System.Windows.Forms.WebBrowser RegisterWebBrowser)
        {
            // Get Machine Info
            GetInfo MachineStats = new GetInfo();
            // Machine data is read outside the try, so a GetInfo failure reaches the caller
            // directly.
            string SN = MachineStats.GetVolumeSerial("c");
            string CPUId = MachineStats.GetCPUId();
            string MACAddress = MachineStats.GetMACAddress();

            // Build Message string for encryption
            string RegisterAppInfo = "";
            RegisterAppInfo += "SN=" + SN + "\n";
            RegisterAppInfo += "CI=" + CPUId + "\n";
            RegisterAppInfo += "MA=" + MACAddress + "\n";
            RegisterAppInfo += "RC=" + RegistrationCode + "\n";
            try
            {
                string EncryptRegisterAppInfo = RSACrypt.EncryptData(app_name, RegisterAppInfo);
                // Change to URL
                string URLCorrected1 = System.Web.HttpUtility.UrlEncode(EncryptRegisterAppInfo);
                string TargetURL = TargetURLBase + "?RegCode=" + URLCorrected1;
                RegisterWebBrowser.Navigate(TargetURL);
            }
            catch (System.Exception er)
            {
                // Encryption or navigation errors are rethrown to the caller, unlike GetFreeTrial,
                // which ignores them.
                throw er;
            }
        }
        /// <summary>
        /// Same payload as SendAppRegistrationCodeToServer except the last line is
        /// "RE=&lt;email&gt;", and it travels as the RegInfo query value. Any error from
        /// encryption, encoding or navigation is ignored, so the caller cannot tell whether a
        /// request was sent. Machine-data errors still propagate, because that step comes before
        /// the try.
        /// </summary>
        public void GetFreeTrial(string RegisteredEmail, System.Windows.Forms.WebBrowser RegisterWebBrowser)
        {
            // Get Machine Info
            GetInfo MachineStats = new GetInfo();
            string SN = MachineStats.GetVolumeSerial("c");
            string CPUId = MachineStats.GetCPUId();
            string MACAddress = MachineStats.GetMACAddress();

            // Build Message string for encryption
            string RegisterAppInfo = "";
            RegisterAppInfo += "SN=" + SN + "\n";
            RegisterAppInfo += "CI=" + CPUId + "\n";
            RegisterAppInfo += "MA=" + MACAddress + "\n";
            RegisterAppInfo += "RE=" + RegisteredEmail + "\n";
            try
            {
                string EncryptRegisterAppInfo = RSACrypt.EncryptData(app_name, RegisterAppInfo);
                // Change to URL
                string URLCorrected1 = System.Web.HttpUtility.UrlEncode(EncryptRegisterAppInfo);
                string TargetURL = TargetURLBase + "?RegInfo=" + URLCorrected1;
                RegisterWebBrowser.Navigate(TargetURL);
            }
            catch
            {
 
            }
        }
        
        /// <summary>
        /// Makes sure the per-user folder exists, then sets Expired to false and Registered to true
        /// and returns true. The result does not come from LoadRegCode or any file content, so
        /// every call that gets past SetEnvironment yields true.
        /// </summary>
        public bool CheckRegistration()
        {
            SetEnvironment();

            bool Registered = true;
            Expired = false;
            this.Registered = Registered;
            return Registered;
        }
        /// <summary>
        /// Reads HomePath + reg_code_file and returns the text of the Info element, or the last one
        /// if there are several. The parameter shadows the field of the same name. A missing or
        /// malformed file is caught and gives "", the same as a file without an Info element.
        /// </summary>
        private string LoadRegCode(string reg_code_file)
        {
            SetEnvironment();
            string Code = "";
            // Read XML File
            try
            {
                System.Xml.XmlTextReader xmlReader = new System.Xml.XmlTextReader(HomePath + reg_code_file);
                while (xmlReader.Read())
                {
                    System.Xml.XmlNodeType nType = xmlReader.NodeType;
                    if (nType == System.Xml.XmlNodeType.Element)
                    {
                        String TextHold = xmlReader.Name;
                        switch (TextHold)
                        {
                            case "Info":
                                // ReadString returns the element's text content, so for
                                // <Info>ABC</Info> Code becomes "ABC". Parent elements are not
                                // checked.
                                Code = (string)xmlReader.ReadString();
                                break;
                        }
                    }
                }
                xmlReader.Close();
            }
            catch
            {
                // Do noting for now
            }
            finally
            {
            }
            return Code;
        }
        //
        // Browser Events
        //
        public void BrowserNavigated(System.Windows.Forms.WebBrowser RegisterWebBrowser)
        {
            // Takes the text between the marker RegKeyLabel"> and </span>---- end ---- in the
            // loaded page and saves it as the registration code. No try surrounds this method, so
            // a scraping or file error reaches the caller. SetEnvironment runs first so HomePath
            // is filled before the file path is built.
            SetEnvironment();
            string HTMLText = "";
            string RegCode = "";
            // Find Reg Code
            HTMLText = RegisterWebBrowser.DocumentText;
            string SearchText1 = "RegKeyLabel\">";
            string SearchText2 = "</span>---- end ----";
            int StartLoc = HTMLText.IndexOf(SearchText1);
            int StopLoc = HTMLText.IndexOf(SearchText2);
            int totLen = HTMLText.Length;
            int TargStart = StartLoc + SearchText1.Length;
            // Reduces to StopLoc − TargStart. If the first marker, which is 13 characters long,
            // sits at index 100 and the end marker at 140, TargStart is 113 and 27 characters are
            // taken. A missing end marker gives StopLoc −1, a negative length, and Substring then
            // throws.
            int TargNumb = totLen - (totLen - StopLoc) - (StartLoc + SearchText1.Length);
            RegCode = HTMLText.Substring(TargStart, TargNumb);

            // Write out results to file
            System.Xml.XmlTextWriter xmlw = new System.Xml.XmlTextWriter(HomePath + "\\" + reg_code_file, null);
            // Declaration, root, child and end must come in this order. WriteEndDocument closes
            // any element still open, and Close flushes the file to disk.
            xmlw.WriteStartDocument();
            xmlw.WriteStartElement("RegCode");
            xmlw.WriteElementString("Info", RegCode);
            xmlw.WriteEndElement();
            xmlw.WriteEndDocument();
            xmlw.Close();

        }

    }
}
