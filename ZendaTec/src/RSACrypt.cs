using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Data;

/// <summary>
/// RSA encryption and decryption using public and private keys
/// </summary>
public class RSACrypt
{
    /// <summary>
    /// Shared by every static method on one thread, so each call replaces the key the last call
    /// on that thread loaded; callers on other threads keep their own.
    /// </summary>
    [ThreadStatic]
    public static RSACryptoServiceProvider rsa;

    /// <summary>
    /// Builds CSP parameters but never applies them: the passed-in object is returned as is, so the
    /// caller keeps its default key unless it loads one afterwards.
    /// </summary>
    public static System.Security.Cryptography.RSACryptoServiceProvider AssignParameter(string ContainerName,RSACryptoServiceProvider rsa1,System.Web.UI.Page page)
    {
        try            
        {
            System.Security.Cryptography.CspParameters cspParams = new System.Security.Cryptography.CspParameters(1);
            cspParams.KeyContainerName = ContainerName;
            cspParams.Flags = System.Security.Cryptography.CspProviderFlags.UseMachineKeyStore;
            cspParams.ProviderName = "Microsoft Strong Cryptographic Provider";

            return rsa1;
        }
        catch (Exception ex)
        {
            return null;
        }
    }
    /// <summary>
    /// Opens or creates the named key container in the machine store and stores the provider in the
    /// static field as well as returning it.
    /// </summary>
    public static System.Security.Cryptography.RSACryptoServiceProvider AssignParameter(string ContainerName)
    {
        System.Security.Cryptography.CspParameters cspParams = new System.Security.Cryptography.CspParameters(1);
        cspParams.KeyContainerName = ContainerName;
        cspParams.Flags = System.Security.Cryptography.CspProviderFlags.UseMachineKeyStore;
        cspParams.ProviderName = "Microsoft Strong Cryptographic Provider";
        rsa = new RSACryptoServiceProvider(cspParams);

        return rsa;
    }
    /// <summary>
    /// Only the two listed app names load a built-in public key; any other name encrypts with
    /// whatever key the static field already holds, and throws if it was never set.
    /// </summary>
    public static string EncryptData(string AppName, string data2Encrypt)
    {       
        if (AppName == "TextEncrypt")
        {
            // The container is opened first and its key then replaced by the built-in one, so the
            // XML key, not the stored one, decides the output.
            AssignParameter("textencrypt");
            rsa.FromXmlString("<RSAKeyValue><Modulus>sar14m4G088Y59EHHutwvteimqgaYF1v/fqL4TnAw/LvR26SVzJaC+sxxx+7hn9O/qz7t4cJ1+/fi+uSg09c7xxBrsdVcSaWsPuHlQ1rn54UrBcwomlLMEzxIIgiNpbwW3wdMw4P7ReOl/lErcQo8jYHGFye0mkkEn9int2TWds=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>");
        }
        else if (AppName == "JALMEFEN")
        {
            AssignParameter("jalmefen");
            rsa.FromXmlString("<RSAKeyValue><Modulus>xK/6vdfNPKkBrN8yzVAtSgYJ0wF2RN/IVTEoCl9PMbjb8N9PytyuKFpWQTBrUqO8uDhzuL6ZelkePorqx9JEfNv3fH4Ya+FVkS5QaaDSt7igsdr/ALhxcylAqyjUzJl9lhL7KI9l/jKSQVdghyW8n/5PaaKQNzzga2G1oAIuHxM=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>"); 

        }       
        byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes(data2Encrypt);
        // PKCS#1 v1.5 padding limits input to the key size in bytes minus 11; with a 1024-bit key
        // that is 117 UTF-8 bytes, and longer text throws.
        byte[] cypherTextBytes = rsa.Encrypt(plainTextBytes, false);

        return Convert.ToBase64String(cypherTextBytes);
    }
    /// <summary>
    /// Needs the private key matching the public key used for encryption; a public-only key makes
    /// Decrypt throw.
    /// </summary>
    public static string DecryptData(string AppName, string data2Decrypt)
    {
        if (AppName == "TextEncrypt")
        {
            AssignParameter("textencrypt_client");
            rsa.FromXmlString("YOUR_TEXTENCRYPT_PRIVATE_KEY_XML");
        }
        else if (AppName == "JALMEFEN")
        {
            AssignParameter("jalmefen_client");
            rsa.FromXmlString("YOUR_CLIENT_PRIVATE_KEY_XML"); 
        }
        
        byte[] cypherTextBytes = Convert.FromBase64String(data2Decrypt);
       
        // Padding flag must match the one used when encrypting, here false for PKCS#1 v1.5.
        byte[] plainTextBytes = rsa.Decrypt(cypherTextBytes, false);
        return Encoding.UTF8.GetString(plainTextBytes);
    }
    /// <summary>
    /// Assign and save new randomized keys to the specified path
    /// </summary>
    /// <param name="PrivateKeyPath">Path to save the private key</param>
    /// <param name="PrivateKeyFileName">File Name of Private key</param>
    /// <param name="PublicKeyPath">Path to save the public key</param>
    /// <param name="PublicKeyFileName">File Name of Public key</param>
    public static void AssignNewKey(string PrivateKeyPath, string PrivateKeyFileName, string PublicKeyPath, string PublicKeyFileName)
    {
        //Assign the CSP parameters...
        rsa = AssignParameter();

        //open a private key file and write the xmlstring...        
        string PrivateKeyFullPath = PrivateKeyPath + "\\" + PrivateKeyFileName;
        // Overwrites any existing file; writes the full private key, including private exponent
        // and primes, as plain XML.
        StreamWriter sw = new StreamWriter(PrivateKeyFullPath);
        string PrivateKeyParam = rsa.ToXmlString(true);
        sw.Write(PrivateKeyParam);
        sw.Close();

        //open a public key file and write the xmlstring...
        string PublicKeyFullPath = PublicKeyPath + "\\" + PublicKeyFileName;
        // Same key pair as above, written without the private parts.
        sw = new StreamWriter(PublicKeyFullPath);
        string PublicKeyParam = rsa.ToXmlString(false);
        sw.Write(PublicKeyParam);
        sw.Close();

    }
    public static void AssignNewKey(string PrivateKeyPath, string PrivateKeyFileName, string PublicKeyPath, string PublicKeyFileName, string ContainerName)
    {
        //Assign the CSP parameters...              
        if (ContainerName.Length > 0)
        {
            // Leaves the result in the static field, which the key export below reads.
            AssignParameter(ContainerName);
        }
        else
        {
            // A null container name throws here, before any file is written.
            rsa = AssignParameter();
        }

        //open a private key file and write the xmlstring...        
        string PrivateKeyFullPath = PrivateKeyPath + "\\" + PrivateKeyFileName;
        StreamWriter sw = new StreamWriter(PrivateKeyFullPath);
        string PrivateKeyParam = rsa.ToXmlString(true);
        sw.Write(PrivateKeyParam);
        sw.Close();

        //open a public key file and write the xmlstring...
        string PublicKeyFullPath = PublicKeyPath + "\\" + PublicKeyFileName;
        sw = new StreamWriter(PublicKeyFullPath);
        string PublicKeyParam = rsa.ToXmlString(false);
        sw.Write(PublicKeyParam);
        sw.Close();

    }
    /// <summary>
    /// Assigns the CSP parameters to the RSA object in the default container
    /// </summary>
    /// <returns></returns>
    public static RSACryptoServiceProvider AssignParameter()
    {
        // The container named below is shared by every caller that passes no name.
        RSACryptoServiceProvider rsa;
        CspParameters cspParams = new CspParameters(1);

        //Set the key container name...
        cspParams.KeyContainerName = "RTContainer";

        cspParams.Flags = CspProviderFlags.UseMachineKeyStore;
        cspParams.ProviderName = "Microsoft Strong Cryptographic Provider";
        // Opens the same persisted machine-store key on each call, so keys written out match
        // across calls until the container is deleted.
        rsa = new RSACryptoServiceProvider(cspParams);

        return rsa;

    }
    /// <summary>
    /// Decrypt the data passed, using the private key specified
    /// </summary>
    /// <param name="data2Decrypt">Base64 encoded cypher text</param>
    /// <param name="PrivateKeyPath">Path to get the private key</param>
    /// <param name="PrivateKeyFile">File Name</param>
    /// <returns>decrypted plain string</returns>
    public static string DecryptData(string data2Decrypt, string PrivateKeyPath, string PrivateKeyFile, string ContainerName, System.Web.UI.Page page)
    {
        // Uses a local provider, so this overload does not change the shared static field.
        RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(); 
        try
        {
            //Assign the CSP parameters...

            if (ContainerName.Length > 0)
            {
                // With a container name the parameters are not applied, and the key read from file
                // below is what decrypts.
                rsa = AssignParameter(ContainerName, rsa, page);
            }
            else
            {
                rsa = AssignParameter();
            }

            //Read the encoded message into byte array...
            byte[] cypherTextBytes = Convert.FromBase64String(data2Decrypt);

            //Initiate a new private key file stream for reading...
            string PrivateKeyFullPath = PrivateKeyPath + "\\" + PrivateKeyFile;
            StreamReader sr = new StreamReader(PrivateKeyFullPath);
            string PrivateKeyParam = sr.ReadToEnd();
            sr.Close();

            //assign the private key to RSA object...
            rsa.FromXmlString(PrivateKeyParam);



            //decrypt the cypher bytes and get the plain bytes...
            byte[] plainTextBytes = rsa.Decrypt(cypherTextBytes, false);

            //convert the byte to string...
            return Encoding.UTF8.GetString(plainTextBytes);

        }
        catch (Exception ex)
        {
        }

        // Any failure, including a bad path, bad Base64 or wrong key, ends here with an empty
        // string, which callers cannot tell from empty plain text.
        return "";
    }

    /// <summary>
    /// Unlike the overload above, this one changes the shared static field.
    /// </summary>
    public static string DecryptData(string data2Decrypt, string PrivateKeyPath, string PrivateKeyFile, string ContainerName)
    {
        try
        {
            //Assign the CSP parameters...
            if (ContainerName.Length > 0)
            {
                rsa = AssignParameter(ContainerName);
            }
            else
            {
                rsa = AssignParameter();
            }

            //Read the encoded message into byte array...
            byte[] cypherTextBytes = Convert.FromBase64String(data2Decrypt);

            //Initiate a new private key file stream for reading...
            string PrivateKeyFullPath = PrivateKeyPath + "\\" + PrivateKeyFile;
            StreamReader sr = new StreamReader(PrivateKeyFullPath);
            string PrivateKeyParam = sr.ReadToEnd();
            sr.Close();

            //assign the private key to RSA object...
            rsa.FromXmlString(PrivateKeyParam);

            //decrypt the cypher bytes and get the plain bytes...
            byte[] plainTextBytes = rsa.Decrypt(cypherTextBytes, false);

            //convert the byte to string...
            return Encoding.UTF8.GetString(plainTextBytes);

        }
        catch (Exception ex)
        {
        }

        // Errors are swallowed as in the overload above.
        return "";
    }

    /// <summary>
    /// The file key is loaded into a provider of its own, so output depends only on the public key
    /// file and the default container keeps its key pair.
    /// </summary>
    public static string EncryptData(string data2Encrypt, string PublicKeyPath, string PublicKeyFileName)
    {
        //A key of its own, not the default container's...
        rsa = new RSACryptoServiceProvider();

        //Initiate a new public key file stream for reading...
        string PublicKeyFullPath = PublicKeyPath + "\\" + PublicKeyFileName;
        StreamReader sr = new StreamReader(PublicKeyFullPath);
        string PublicKeyParam = sr.ReadToEnd();
        sr.Close();

        //assign the public key to RSA object...
        rsa.FromXmlString(PublicKeyParam);

        //Convert the string data into plain bytes...
        byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes(data2Encrypt);

        // Same length limit as the built-in key encrypt: key size in bytes minus 11.
        byte[] cypherTextBytes = rsa.Encrypt(plainTextBytes, false);

        return Convert.ToBase64String(cypherTextBytes);

    }

    /// <summary>
    /// Throws on a null container name; file or key errors are not caught here.
    /// </summary>
    public static string EncryptData(string data2Encrypt, string PublicKeyPath, string PublicKeyFileName, string ContainerName)
    {
        //Assign the CSP parameters...
        if (ContainerName.Length > 0)
        {
            AssignParameter(ContainerName);
        }
        else
        {
            // Not the default container, whose key pair the public key would replace.
            rsa = new RSACryptoServiceProvider();
        }

        //Initiate a new public key file stream for reading...
        string PublicKeyFullPath = PublicKeyPath + "\\" + PublicKeyFileName;
        StreamReader sr = new StreamReader(PublicKeyFullPath);
        string PublicKeyParam = sr.ReadToEnd();
        sr.Close();

        //assign the public key to RSA object...
        rsa.FromXmlString(PublicKeyParam);

        //Convert the string data into plain bytes...
        byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes(data2Encrypt);

        byte[] cypherTextBytes = rsa.Encrypt(plainTextBytes, false);

        return Convert.ToBase64String(cypherTextBytes);

    }

    /// <summary>
    /// Every member except this constructor is static.
    /// </summary>
    public RSACrypt()
    {
    }
}
