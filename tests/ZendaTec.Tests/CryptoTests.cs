using System;
using System.IO;
using System.Linq;
using System.Text;
using BlowfishNET;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.EntityFramework;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;
using Xunit;

namespace ZendaTec.Tests
{
    public class CryptoTests
    {
        readonly GlobalFunctions functions = new GlobalFunctions();

        [Fact]
        public void RsaKeyFilesContainersAndTheAppKey()
        {
            string dir = Hosts.NewTempDir();
            RSACrypt.AssignNewKey(dir, "private.xml", dir, "public.xml");
            // In .NET's RSA key XML, <P> appears only with the private parameters, so it must be
            // in the private file and absent from the public one.
            Assert.Contains("<P>", File.ReadAllText(Path.Combine(dir, "private.xml")));
            Assert.DoesNotContain("<P>", File.ReadAllText(Path.Combine(dir, "public.xml")));

            // The first round trip passes an empty fourth argument to DecryptData. The second
            // passes the same container name to both sides.
            Assert.Equal("serial=42", RSACrypt.DecryptData(RSACrypt.EncryptData("serial=42", dir, "public.xml"), dir, "private.xml", ""));
            Assert.Equal("with container", RSACrypt.DecryptData(
                RSACrypt.EncryptData("with container", dir, "public.xml", "zendatec_test"), dir, "private.xml", "zendatec_test"));

            // An RSA cipher text is as long as the modulus, so 128 bytes shows the two-argument
            // EncryptData uses a 1024-bit key.
            Assert.Equal(128, Convert.FromBase64String(RSACrypt.EncryptData("JALMEFEN", "SN=1\nCI=2\n")).Length);

            // A missing private key file gives an empty string instead of an exception.
            Assert.Equal("", RSACrypt.DecryptData(RSACrypt.EncryptData("secret", dir, "public.xml"), dir, "missing.xml", ""));

            RSACrypt.AssignNewKey(dir, "other.xml", dir, "other.pub", "zendatec_other");
            Action<string, string> roundTrips = (privateKey, publicKey) =>
            {
                for (int i = 0; i < 100; i++)
                    Assert.Equal(publicKey, RSACrypt.DecryptData(RSACrypt.EncryptData(publicKey, dir, publicKey), dir, privateKey, ""));
            };
            // Two key pairs round-trip 100 times each on parallel threads, and each result must
            // equal its input, so concurrent calls must not mix up keys or files.
            System.Threading.Tasks.Parallel.Invoke(() => roundTrips("other.xml", "other.pub"), () => roundTrips("private.xml", "public.xml"));
        }

        [Fact]
        public void TaggedBlowfishTextDecrypts()
        {
            // The cipher text is built here in BlowfishSimple's format: an 8-byte IV, then
            // Blowfish-CBC with PKCS7 padding, all Base64.
            byte[] iv = { 1, 2, 3, 4, 5, 6, 7, 8 };
            PaddedBufferedBlockCipher cipher = new PaddedBufferedBlockCipher(new CbcBlockCipher(new BlowfishEngine()), new Pkcs7Padding());
            cipher.Init(true, new ParametersWithIV(new KeyParameter(Encoding.UTF8.GetBytes("s3cret key")), iv));
            string encrypted = Convert.ToBase64String(iv.Concat(cipher.DoFinal(Encoding.UTF8.GetBytes("Licence for Ann, 3 seats"))).ToArray());

            string tagged = "header\n" + functions.EncloseStringInTag("Licence", encrypted) + "footer";
            Assert.Equal("Licence for Ann, 3 seats", functions.DecryptTaggedEncryptedText(new BlowfishSimple("s3cret key"), "Licence", tagged));
            // Returns what lies between the begin and end tags, which here is the cipher text with
            // a newline on each side.
            Assert.Equal("\n" + encrypted + "\n", functions.ParseBeginEndTags("Licence", tagged));
            // With no end tag, the input comes back unchanged.
            Assert.Equal("----LicenceBegin----\nno end", functions.ParseBeginEndTags("Licence", "----LicenceBegin----\nno end"));
        }

        [Fact]
        public void PasswordsAndTheirRules()
        {
            string password = functions.GenerateRandomPassword(12);
            Assert.Equal(12, password.Length);
            Assert.All(password, c => Assert.Contains(c, "abcdefghjkmnpqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ023456789"));

            // Six characters with a digit pass with an empty message, and eight letters fail for
            // the missing digit. Both 3 and 17 characters fail the length rule, so 6 passes and
            // some limit below 17 applies.
            Assert.Equal("", functions.DoesPWPassRules("abcde1"));
            Assert.Equal("Password must contain at least 1 number.", functions.DoesPWPassRules("abcdefgh"));
            Assert.Equal("Password must be at least between 6 characters long.", functions.DoesPWPassRules("ab1"));
            Assert.Equal("Password must be at least between 6 characters long.", functions.DoesPWPassRules("abcdefghijklmnop1"));
        }

        [Fact]
        public void UserSubscriptions()
        {
            UserManager<IdentityUser> users = new UserManager<IdentityUser>(new UserStore<IdentityUser>());
            string member = "member" + Guid.NewGuid().ToString("N") + "@example.com";
            // For a new user, the second element has 8 characters.
            string[] details = functions.AddUpdateUserSubscription(member, "Donor");
            Assert.Equal(member, details[0]);
            Assert.Equal(8, details[1].Length);
            Assert.True(users.IsInRole(users.FindByName(member).Id, "Donor"));

            // For an existing user the second element is empty, and the new role is added.
            Assert.Equal(new[] { member, "" }, functions.AddUpdateUserSubscription(member, "Student"));
            Assert.True(users.IsInRole(users.FindByName(member).Id, "Student"));
            // A new user given a five-character password gets two empty elements back.
            Assert.Equal(new[] { "", "" }, functions.AddUpdateUserSubscription("short" + member, "Donor", "abc12"));

            string admin = "admin" + Guid.NewGuid().ToString("N") + "@example.com";
            // Once the user is in admin, a later call with Donor does not add that role.
            functions.AddUpdateUserSubscription(admin, "admin", "adm1npass");
            functions.AddUpdateUserSubscription(admin, "Donor");
            Assert.False(users.IsInRole(users.FindByName(admin).Id, "Donor"));
        }
    }
}
