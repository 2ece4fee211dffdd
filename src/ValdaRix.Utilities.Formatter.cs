/*
 * Formats medical-imaging style person names and times for display, and converts strings to and
 * from Base64 AES ciphertext. Caret- or equals-separated names follow the DICOM person-name
 * component order given by the index constants; comma and space forms go through the simpler
 * first/last helpers, which PersonNameForDisplay reuses. DisplayToTransform and TransformToDisplay
 * derive the key the same way through getValidKey and share one IV, so a string without NUL
 * characters survives a round trip with the same key. Most formatting methods return an empty or
 * unchanged value rather than throwing on bad input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

using System.Security.Cryptography;

namespace ValdaRix.Utilities
{
    public static class Formatter
    {

        /// <summary>
        /// Returns the leading part for caret, equals or comma forms ("Smith^John" gives "Smith").
        /// For the space form it returns the second space-separated word ("John Smith" gives
        /// "Smith"). A separator with nothing to split off, or no separator at all, returns the
        /// input.
        /// </summary>
        public static string ExtractLastName(string name)
        {
            if (name == "")
            {
                return name;
            }
            else if (name.Contains("^") || name.Contains("="))
            {
                string[] splits = name.Split(new char[] { '^', '=' });
                if (splits.Length > 1)
                {
                    return splits[0];
                }
            }
            else if (name.Contains(","))
            {
                string[] splits = name.Split(new char[] {','});
                if (splits.Length > 1)
                {
                    return splits[0];
                }
            }
            else if (name.Contains(" "))
            {
                string[] splits = name.Split(new char[] { ' ' });
                return splits[1];
            }
            return name;
        }

        /// <summary>
        /// Mirror of ExtractLastName: takes the second part of caret, equals or comma forms
        /// ("Smith,John" gives "John"), but the first word of a space-separated name.
        /// </summary>
        public static string ExtractFirstName(string name)
        {
            if (name == "")
            {
                return name;
            }
            else if (name.Contains("^") || name.Contains("="))
            {
                string[] splits = name.Split(new char[] { '^', '=' });
                if (splits.Length > 1)
                {
                    return splits[1];
                }
            }
            else if (name.Contains(","))
            {
                string[] splits = name.Split(new char[] { ',' });
                if (splits.Length > 1)
                {
                    return splits[1];
                }
            }
            else if (name.Contains(" "))
            {
                string[] splits = name.Split(new char[] { ' ' });
                return splits[0];
            }
            return name;
        }

        /// <summary>
        /// Positions of the caret-separated name components, in DICOM order: family, given, middle,
        /// prefix, suffix.
        /// </summary>
        public static readonly int FAMILYNAME = 0;
        public static readonly int GIVENNAME = 1;
        public static readonly int MIDDLENAME = 2;
        public static readonly int PREFIX = 3;
        public static readonly int SUFFIX = 4;

        /// <summary>
        /// A null or empty name is returned as is, and a caret name with more than five components
        /// is returned unchanged. Any exception, such as a name made only of carets that is
        /// stripped to empty before indexing, yields an empty string.
        /// </summary>
        public static string PersonNameForDisplay(string name, bool bLastNameFirst)
        {
            string[] sName = { "", "", "", "", "" };
            string nameToSplit = name;
            string displayName = "";
            
            try
	        {
                if (name == "" || name == null) { return name; }
                else if (name.Contains("^") || name.Contains("="))
                {
                    // remove caret or equals that are at the end
                    while (nameToSplit[nameToSplit.Length - 1] == '^' || nameToSplit[nameToSplit.Length - 1] == '=')
                    { nameToSplit = nameToSplit.Substring(0, nameToSplit.Length - 1); }

                    // A trailing separator was removed above; otherwise it would add an empty
                    // component to the split.
                    string[] splits = nameToSplit.Split(new char[] { '^', '=' });
                    if (splits.Length > 5)
                    {
                        return name;
                    }
                    else
                    {
                        // Components missing from the input stay empty in the five-slot array.
                        for (int i = 0; i < splits.Length; i++) { sName[i] = splits[i]; }

                        // Each present component gets a trailing space so empty ones leave no
                        // double spaces. For example "Smith^John^A^Dr^Jr" with last name first
                        // formats to "Smith ,Dr John A Jr ", which the Replace and Trim below turn
                        // into "Smith, Dr John A Jr".
                        sName[PREFIX] = sName[PREFIX] == "" ? "" : sName[PREFIX] + " ";
                        sName[GIVENNAME] = sName[GIVENNAME] == "" ? "" : sName[GIVENNAME] + " ";
                        sName[MIDDLENAME] = sName[MIDDLENAME] == "" ? "" : sName[MIDDLENAME] + " ";
                        sName[FAMILYNAME] = sName[FAMILYNAME] == "" ? "" : sName[FAMILYNAME] + " ";
                        sName[SUFFIX] = sName[SUFFIX] == "" ? "" : sName[SUFFIX] + " ";

                        string strFormat = "";
                        if (bLastNameFirst)
                            strFormat = "{0},{3}{1}{2}{4}";
                        else
                            strFormat = "{3}{1}{2}{0}{4}";
                        displayName = string.Format(strFormat, sName[FAMILYNAME], sName[GIVENNAME], sName[MIDDLENAME], sName[PREFIX], sName[SUFFIX]);

                        // Moves the family name's trailing space to after the comma in the
                        // last-name-first layout.
                        displayName = displayName.Replace(" ,", ", ");
                        displayName = displayName.Trim();
                    }
                }
                else if (name.Contains(","))
                {
                    // Comma names are reordered with a single space and no comma, so "Smith,John"
                    // becomes "Smith John" or "John Smith".
                    string fname = ExtractFirstName(name);
                    string lname = ExtractLastName(name);

                    if (bLastNameFirst)
                    {
                        displayName = string.Format("{0} {1}", lname, fname).Trim();
                    }
                    else
                    {
                        displayName = string.Format("{0} {1}", fname, lname).Trim();
                    }
                }
                else
                {
                    // Plain space-separated or single-word names are shown unchanged.
                    displayName = name;
                }
	        }
	        catch (System.Exception)
	        {
		        displayName = "";
	        }
            return displayName;
        }
        /// <summary>
        /// Converts a time string to HH:mm:ss, returning an empty string for null or empty input.
        /// Any component that cannot form a valid time, such as an unhandled length or an hour of
        /// 25, falls through to the catch and gives "00:00:00".
        /// </summary>
        public static string DisplayTime(string strDicomTime)
        {
            string Hour = "";
            string Minute = "";
            string Second = "";
            string strServerTime = "";
            if (strDicomTime != null && strDicomTime != "")
            {
                DateTime dt;
                // Parity of the digits before any fractional part; DICOM HH, HHMM and HHMMSS forms
                // all have even length.
                int mod = strDicomTime.Split('.')[0].Length % 2;
                // Strings DateTime.TryParse accepts, such as "10:30", are used first.
                if (DateTime.TryParse(strDicomTime, out dt))
                {
                    Hour = dt.Hour.ToString();
                    Minute = dt.Minute.ToString();
                    Second = dt.Second.ToString();
                }
                else if (mod != 0)
                {
                    Hour = "00";
                    Minute = "00";
                    Second = "00";
                }
                else
                {
                    // Fractional seconds are dropped; "143025.123" becomes "143025", which yields
                    // 14, 30 and 25.
                    strDicomTime = strDicomTime.Split('.')[0];
                    if (strDicomTime.Length == 2)
                    {
                        Hour = strDicomTime.Substring(0, strDicomTime.Length);
                        Minute = "00";
                        Second = "00";
                    }
                    else if (strDicomTime.Length == 4)
                    {
                        Hour = strDicomTime.Substring(0, 2);
                        Minute = strDicomTime.Substring(2, 2);
                        Second = "00";
                    }
                    else if (strDicomTime.Length == 6)
                    {
                        Hour = strDicomTime.Substring(0, 2);
                        Minute = strDicomTime.Substring(2, 2);
                        Second = strDicomTime.Substring(4, 2);
                    }
                }
                // For even lengths other than 2, 4 or 6 the parts stay empty and Convert.ToInt32
                // throws, which the catch turns into midnight.
                try
                {
                    // Building a DateTime validates the ranges of hour, minute and second; only
                    // the time portion is used.
                    DateTime dtServerTime = new System.DateTime(DateTime.MinValue.Year, DateTime.MinValue.Month, DateTime.MinValue.Day,
                       System.Convert.ToInt32(Hour), System.Convert.ToInt32(Minute), System.Convert.ToInt32(Second));
                    strServerTime = string.Format("{0:D2}:{1:D2}:{2:D2}",dtServerTime.Hour,dtServerTime.Minute,dtServerTime.Second);
                }
                catch (System.Exception)
                {
                    DateTime dtMidnight = new DateTime();
                    strServerTime = string.Format("{0:D2}:{1:D2}:{2:D2}",dtMidnight.Hour,dtMidnight.Minute,dtMidnight.Second);
                }
            }
            return strServerTime;
        }

        /// <summary>
        /// Formats as a zero-padded four-digit year, two-digit month and two-digit day joined by
        /// hyphens.
        /// </summary>
        public static string DisplayDate(DateTime inDate)
        {
            string strResult = "";
            try
            {
                strResult = string.Format("{0:D4}-{1:D2}-{2:D2}", inDate.Year, inDate.Month, inDate.Day);
            }
            catch (Exception)
            {
                strResult = "";
            }
            return strResult;
        }

        /// <summary>
        /// Used for both encryption and decryption so both directions line up.
        /// </summary>
        private static readonly byte[] ZeroIV =
        {
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
        };
        /// <summary>
        /// Fits the key string to an AES key length using the first LegalKeySizes entry (128 to 256
        /// bits in 64-bit steps). A 20-character key (160 bits) steps from 128 to 192 and is
        /// space-padded to 24 characters; a 40-character key (320 bits) stops at 256 and is cut to
        /// 32 characters. The size is counted in characters, and ASCII encoding turns non-ASCII
        /// characters into '?'.
        /// </summary>
        private static Byte[] getValidKey(String Key, AesCryptoServiceProvider EncodeMethod)
        {
            var validKey = "";
            if (EncodeMethod.LegalKeySizes.Length > 0)
            {
                var lowerLegalKeySize = EncodeMethod.LegalKeySizes[0].MinSize;
                var upperLegalKeySize = EncodeMethod.LegalKeySizes[0].MaxSize;
                var keySize = lowerLegalKeySize;
                while (Key.Length * 8 > keySize && EncodeMethod.LegalKeySizes[0].SkipSize > 0 && keySize < EncodeMethod.LegalKeySizes[0].MaxSize)
                {
                    keySize += EncodeMethod.LegalKeySizes[0].SkipSize;
                }
                if (Key.Length * 8 > keySize)
                {
                    validKey = Key.Substring(0, keySize / 8);
                }
                else
                {
                    validKey = Key.PadRight(keySize / 8, ' ');
                }
            }
            else
            {
                validKey = Key;
            }

            return System.Text.Encoding.ASCII.GetBytes(validKey);
        }
        /// <summary>
        /// Encrypts the UTF-8 bytes of the input with AES using the provider's default mode and
        /// padding, and returns Base64 text. Any failure returns the input unchanged.
        /// </summary>
        public static string DisplayToTransform(string Inputdata, string rawkey)
        {
            string resultString = "";
            System.Text.UTF8Encoding textConverter = new System.Text.UTF8Encoding();
            using System.Security.Cryptography.AesCryptoServiceProvider aesProvider = new System.Security.Cryptography.AesCryptoServiceProvider();
            try
            {
                Byte[] outputBytes;


                Byte[] aesKey = getValidKey(rawkey, aesProvider);
          
                using System.Security.Cryptography.ICryptoTransform Encryptor = aesProvider.CreateEncryptor(aesKey, ZeroIV);

                // Create a stream that will receive the transformed data
                System.IO.MemoryStream originalStream = new System.IO.MemoryStream();

                // Combine streams by using crypto stream (cryptoWriter) as input to memory stream (originalStream)
                using System.Security.Cryptography.CryptoStream cryptoWriter = new System.Security.Cryptography.CryptoStream(originalStream, Encryptor,
                    System.Security.Cryptography.CryptoStreamMode.Write);

                Byte[] inputBytes = textConverter.GetBytes(Inputdata);

                // Transform the input data to the originalStream to encrypt it
                cryptoWriter.Write(inputBytes, 0, inputBytes.Length);
                // Writes the final padded block; without it ToArray would miss the last block of
                // ciphertext.
                cryptoWriter.FlushFinalBlock();

                // Now get bytes from the stream which contain the encrypted data.
                outputBytes = originalStream.ToArray();

                    //This is my encrypted data
                    resultString = Convert.ToBase64String(outputBytes);
            }
            catch (Exception ex)
            {
                resultString = Inputdata;
            }
            return resultString;
        }

        /// <summary>
        /// Reverses DisplayToTransform: decodes Base64, decrypts with the same key derivation and
        /// IV, and returns the UTF-8 text. Invalid Base64, a wrong key or bad padding fall into the
        /// catch and return the input unchanged.
        /// </summary>
        public static string TransformToDisplay(string Inputdata, string rawkey)
        {
            string resultString = "";
            System.Text.UTF8Encoding textConverter = new System.Text.UTF8Encoding();
            using System.Security.Cryptography.AesCryptoServiceProvider aesProvider = new System.Security.Cryptography.AesCryptoServiceProvider();
            try
            {
                Byte[] aesKey = getValidKey(rawkey, aesProvider);

                using System.Security.Cryptography.ICryptoTransform Decryptor = aesProvider.CreateDecryptor(aesKey, ZeroIV);


                Byte[] inputBytes = System.Convert.FromBase64String(Inputdata);

                //This is the encrypted data, In and out stream
                System.IO.MemoryStream encryptedStream = new System.IO.MemoryStream(inputBytes);

                // Our CryptoStream is using the decrypt interface to read and decode the data from
                using System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(encryptedStream, Decryptor, System.Security.Cryptography.CryptoStreamMode.Read);

                // The plaintext is never longer than the ciphertext, so a buffer of the ciphertext
                // length is enough. With the default padding it is strictly shorter, leaving zero
                // bytes at the end.
                Byte[] outputBytes = new Byte[inputBytes.Length];

                // Enumerate the output bytes(running the decryptor)
                cryptoStream.ReadAtLeast(outputBytes, outputBytes.Length, false);

                string strEncodedOriginal = textConverter.GetString(outputBytes);
                // The first zero byte marks the end of the real text; plaintext that itself
                // contains a NUL is cut there. If no zero were found, Remove(-1) would throw and
                // the input would be returned.
                int nulPos = strEncodedOriginal.IndexOf('\0');

                //This is my descrypted 
                resultString = strEncodedOriginal.Remove(nulPos);

            }
            catch (Exception ex)
            {
                resultString = Inputdata;
            }
            return resultString;

        }

    }
}
