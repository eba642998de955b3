/*
 * Helpers for ASP.NET Web Forms pages and user accounts. They register alert and console script
 * blocks on a page, wrap text between marker lines and read it back, and decrypt the wrapped part
 * with Blowfish. They also make random passwords, check a password against length and digit rules,
 * and create or update an ASP.NET Identity user with a role. EncloseStringInTag and
 * ParseBeginEndTags share the marker form "----{Tag}Begin----" and "----{Tag}End----", so output
 * of the first can be read by the second. AddUpdateUserSubscription falls back to
 * GenerateRandomPassword when no password is given.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.IO;
using System.IO.Compression;
using System.Data;
using System.Web.UI;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Web.Script.Serialization;
using System.Security.Cryptography;
using System.Web.Security;
using System.Management;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using BlowfishNET;
using Dormenix.DataAccessLayer;
using Microsoft.AspNet.Identity.EntityFramework;
using Microsoft.AspNet.Identity;


namespace ZendaTec
{
    public class GlobalFunctions
    {
        public string AlertMessage(Page page, String message, Boolean write_to_console = false)
        {
            String scriptblock = null;
            // A null or whitespace message registers nothing and returns null.
            if (string.IsNullOrWhiteSpace(message) == true)
            {
                return scriptblock = null;
            }

            // fixed the ' , new lines and carriage returns (returns)
            message = message.Replace("\\", "\\\\");
            // Backslashes are doubled first, so the ones added here for quotes and line breaks are
            // not doubled again; it's becomes it\'s inside the single-quoted script string.
            message = message.Replace("'", "\\'");
            message = message.Replace("\n", "\\n");
            message = message.Replace("\r", "\\r");

            scriptblock = "alert('" + message + "');";
            
            if (write_to_console == true)
            scriptblock = scriptblock + "console.log('" + message + "');";
            
            // A fresh GUID key on each call keeps repeated messages on one page from sharing a
            // key, since the script manager registers a block only once per type and key. The true
            // argument wraps the block in script tags.
            string uniquepart = "alert" + Guid.NewGuid().ToString();
            ScriptManager.RegisterClientScriptBlock(page, page.GetType(), uniquepart, scriptblock, true);
            return scriptblock;
        }

        public string AlertMessageURLEncoded(Page page, String message, Boolean write_to_console = false)
        {
            String scriptblock = null;
            // Make the string URL safe since clicking the close '.;.' button will cause a POST or GET
            
            if (string.IsNullOrWhiteSpace(message) == true)
            {
                return scriptblock = null;
            }

            // URL-encoding replaces spaces with '+', so "a b" shows as "a+b" in the alert.
            message = HttpUtility.UrlEncode(message);

            scriptblock = "alert('" + message + "');";

            if (write_to_console == true)
            scriptblock = scriptblock + "console.log('" + message + "');";

            string uniquepart = "alert" + Guid.NewGuid().ToString();
            ScriptManager.RegisterClientScriptBlock(page, page.GetType(), uniquepart, scriptblock, true);
            
            return scriptblock;
        }

        public string ConsoleMessage(Page page, String message)
        {
            String scriptblock = null;

            if (string.IsNullOrWhiteSpace(message) == true)
            {
                return scriptblock = null;
            }

            // fix the ' , new lines and carriage returns (returns)
            message = message.Replace("\\", "\\\\");
            message = message.Replace("'", "\\'");
            message = message.Replace("\n", "\\n");
            message = message.Replace("\r", "\\r");

            scriptblock = "console.log('" + message + "');";

            string uniquepart = "console" + Guid.NewGuid().ToString();
            ScriptManager.RegisterClientScriptBlock(page, page.GetType(), uniquepart, scriptblock, true);
            return scriptblock;
        }

        public string ConsoleMessageURLEncoded(Page page, String message)
        {
            String scriptblock = null;
            // Make the string URL safe since clicking the close '.;.' button will cause a POST or GET
            if (string.IsNullOrWhiteSpace(message) == true)
            {
                return scriptblock = null;
            }

            message = HttpUtility.UrlEncode(message);

            // scriptblock is still null here, and null concatenates as empty, so the block is just
            // the console.log call.
            scriptblock = scriptblock + "console.log('" + message + "');";

            string uniquepart = "console" + Guid.NewGuid().ToString();
            ScriptManager.RegisterClientScriptBlock(page, page.GetType(), uniquepart, scriptblock, true);
            return scriptblock;
        }
        
        public String EncloseStringInTag(String TagName, String Text)
        {
            String Result = null;
            
            Result += "----" + TagName + "Begin----\n"; 
            Result += Text + "\n";
            // Result starts null, which concatenates as empty: tag "Key" and text "abc" give
            // "----KeyBegin----\nabc\n----KeyEnd----\n".
            Result += "----" + TagName + "End----\n"; 
            
            return Result;
        }

        public String ParseBeginEndTags(String Tag, String TextToDecrypt)
        {
            String BeginTag = "----" + Tag + "Begin----";
            String EndTag = "----" + Tag + "End----";

            Boolean FoundBeginTag = false;
            Boolean FoundEndTag = false;

            FoundBeginTag = TextToDecrypt.Contains(BeginTag);
            FoundEndTag = TextToDecrypt.Contains(EndTag);

            Int32 beginPos = 0;
            Int32 endPos = 0;
            
            Int32 BeginTagLength = BeginTag.Length;


            // If either marker is absent, the input comes back whole.
            if (FoundBeginTag && FoundEndTag)
            {
                beginPos = TextToDecrypt.IndexOf(BeginTag);

                String CutString = "";
                Int32 TempLength = 0;
                
                TempLength = beginPos + BeginTagLength;
                
                CutString = TextToDecrypt.Substring(TempLength);
                // The end marker is searched for only after the begin marker. For the wrapped
                // "abc" example, the text after the begin marker is "\nabc\n----KeyEnd----\n",
                // endPos is 5, and "\nabc\n" is returned with its newlines. If the only end marker
                // comes before the begin marker, endPos is -1 and Substring throws
                // ArgumentOutOfRangeException.
                endPos = CutString.IndexOf(EndTag);
                
                return CutString.Substring(0, endPos);
            }
            else
                return TextToDecrypt;
        }

        /// <summary>
        /// Decrypts the text enclosed in the Begin/End tags of the given tag name.
        /// </summary>
        public String DecryptTaggedEncryptedText(BlowfishSimple bfs, String Tag, String TextToDecrypt)
        {
            String TextForDecryption = ParseBeginEndTags(Tag, TextToDecrypt);

            // Only the text between the markers is decrypted; without both markers, the whole
            // input goes to bfs.Decrypt.
            return (bfs.Decrypt(TextForDecryption));

        }

        /// <summary>
        /// Returns only numbers and lowercase/uppercase letters, as it ignores 1, i, I, l, o, O.
        /// </summary>
        public String GenerateRandomPassword(Int32 PasswordLength)
        {
            // The set has 56 characters: 23 lowercase, 24 uppercase and 9 digits.
            String _allowedChars = "abcdefghjkmnpqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ023456789";
            int allowedCharCount = _allowedChars.Length;
            String NewPassword = "";
            byte[] randomBytes = new byte[4];

            using (RNGCryptoServiceProvider randNum = new RNGCryptoServiceProvider())
            {
                for (int i = 0; i <= PasswordLength - 1; i++)
                {
                    randNum.GetBytes(randomBytes);
                    uint randomValue = BitConverter.ToUInt32(randomBytes, 0);
                    // Four random bytes form a uint whose remainder by 56 picks the character:
                    // 1000 % 56 is 48, which selects the second digit, '2'. A length of zero or
                    // less returns an empty string.
                    NewPassword += _allowedChars[(int)(randomValue % (uint)allowedCharCount)].ToString();
                }
            }

            return NewPassword;

        }

        //returns empty string if passes
        public string DoesPWPassRules(string pw)
        {
            // Length is taken after trimming, but the digit scan covers the untrimmed text.
            // Accepted lengths are 6 to 16 inclusive: "abc123" returns empty, "abcdefg" gets the
            // number message, and a 17-character password gets the length message. A null pw
            // throws NullReferenceException.
            int length = pw.Trim().Length;
            bool containsnumber = false;
            
            if ((length >= 6) && (length <= 16))
            {
                //1 number
                for (Int32 i = 0; i < pw.Length; i++)
                {
                   String aChar = pw[i].ToString();
                   int iTest = 0;

                   // TryParse on one character succeeds only for 0 through 9.
                   if (int.TryParse(aChar, out iTest))
                   containsnumber = true; //numbers only
                   
                }

                

                if (containsnumber == true)
                    return "";

                else
                    return "Password must contain at least 1 number.";
            }
            else
                return "Password must be at least between 6 characters long."; 
        }

        ////Microsoft Identity Framework - start
        /// <summary>
        /// //NewRole = e.g Donor, Student
        /// </summary>
        public string[] AddUpdateUserSubscription(String NewUserNameAndEmail, String NewRole, String NewPassword = null){

            // Returns [user name and email, password]. The password is empty for an existing user,
            // and both entries are empty when creation fails.
            String[] UserDetails = new String[2];
            
            UserDetails[0] = "";
            UserDetails[1] = "";
                     
            if (NewPassword == null)
            {
              NewPassword = GenerateRandomPassword(8);

            }

            Microsoft.AspNet.Identity.EntityFramework.UserStore<IdentityUser> myStore = new Microsoft.AspNet.Identity.EntityFramework.UserStore<IdentityUser>();
            Microsoft.AspNet.Identity.UserManager<IdentityUser> manager = new Microsoft.AspNet.Identity.UserManager<IdentityUser>(myStore);
            

            IdentityUser NewUser = new IdentityUser();
            NewUser.UserName = NewUserNameAndEmail;

            // The one string serves as both user name and email.
            IdentityUser user2check = manager.FindByName(NewUserNameAndEmail);

            if (user2check != null)
            {//edit
                // A user already in the admin role is left as is; any other existing user gains
                // NewRole and has the email set.
                if (manager.IsInRole(user2check.Id, "admin") == false)
                {
                    manager.AddToRole(user2check.Id, NewRole);
                    manager.SetEmail(user2check.Id, NewUserNameAndEmail);
                }
                // An existing user keeps the password it has, so none is returned.
                NewPassword = "";
            }
            else
            {//add new
                // Create checks the password with the manager's validators before storing the
                // user. IdentityUser gives NewUser its Id at construction, and the role and email
                // calls that follow use that Id.
                IdentityResult result = manager.Create(NewUser, NewPassword);

                if (result.Succeeded == true)
                {
                    manager.AddToRole(NewUser.Id, NewRole);
                    manager.SetEmail(NewUser.Id, NewUserNameAndEmail);
                }
                else
                {
                    // No account was made, so the details stay empty.
                    NewUserNameAndEmail = "";
                    NewPassword = "";
                }


            }//edit or add new

            // Disposing the manager disposes its store as well.
            manager.Dispose();

            UserDetails[0] = NewUserNameAndEmail;
            UserDetails[1] = NewPassword;
            
            return UserDetails;   
        }

        ////Microsoft Identity Framework - end
    }
}
