/*
 * Static helpers for file work: finding the Program Files and temp folders, copying a folder tree
 * or one folder's files into a destination made on demand, swapping pairs of strings in a file or
 * a string, and running a command line through a batch file. Both copy methods return one Boolean,
 * which turns false at the first file copy that fails and stops the copying there. Both replace
 * methods read the same two-column array: column 0 is the text to find and column 1 is its
 * replacement, applied row by row.
 */
using System;
using System.IO;
using System.Diagnostics;

namespace ZendaTec
{
    public class FileSystemUtils
    {
        //Retreive the user's program files directory
        public static string GetProgramFilesDir()
        {
            String WinRootDir = "";

            WinRootDir = System.Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            
            // In a 64-bit process (pointer size 8), the ProgramFiles(x86) variable replaces the
            // folder path, so the result points at the 32-bit folder. The result is null if that
            // variable is not set.
            if (8 == System.IntPtr.Size)
            {
                WinRootDir = System.Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            }

            return WinRootDir;

        }

        //Retreive the user's win temp directory
        public static string GetTempDir()
        {
            String TempDir = "";

            TempDir = Path.GetTempPath();

            return TempDir;
        }

        //Go through all files in a directory and its subdirectories then copy them to a directory set up.
        public static Boolean CopyDirectory(String SourceDir, String DestDir)
        {
            Boolean MovedDir = false;

            // A missing source returns false before the destination is created.
            if (!Directory.Exists(SourceDir))
            {
                return MovedDir;
            }

            String[] Files;

            // Ending DestDir with the separator lets paths be built by plain concatenation:
            // "C:\out" becomes "C:\out\" and "a.txt" goes to "C:\out\a.txt". An empty DestDir
            // throws IndexOutOfRangeException.
            if (DestDir[DestDir.Length - 1] != Path.DirectorySeparatorChar)
                DestDir += Path.DirectorySeparatorChar;

            if (!Directory.Exists(DestDir))
            {
                Directory.CreateDirectory(DestDir);
            }

            Files = Directory.GetFileSystemEntries(SourceDir);

            // Entries hold both files and subfolders, told apart with Directory.Exists. Subfolders
            // recurse, but their result is not used, so the return value reflects only the files
            // directly in SourceDir.
            foreach (string Element in Files)
            {
                // Sub directories
                if (Directory.Exists(Element))
                    CopyDirectory(Element, DestDir + Path.GetFileName(Element));
                
                // Files in directory
                else
                    try
                    {
                        File.Copy(Element, DestDir + Path.GetFileName(Element), true);
                        MovedDir = true;
                    }
                    catch
                    {
                        // The first failing copy ends the loop with false, and files already
                        // copied stay. A folder with no files of its own also returns false.
                        MovedDir = false;
                        break;
                    }
            }

            return MovedDir;

        }

        /// <summary>
        /// Go through all files in a directory only and copy them to a directory set up.
        /// Ignore sub-directories.
        /// </summary>
        public static Boolean CopyFiles(String SourceDir, String DestDir)
        {
            Boolean MovedFiles = false;
            
            String[] Files;

            if (DestDir[DestDir.Length - 1] != Path.DirectorySeparatorChar)
            {
                DestDir += Path.DirectorySeparatorChar;
            }

            if (!Directory.Exists(DestDir))
            {
                Directory.CreateDirectory(DestDir);
            }

            // No source check is made here, so a missing SourceDir throws
            // DirectoryNotFoundException, and an empty folder returns false.
            Files = Directory.GetFiles(SourceDir);

            foreach (string Element in Files)
            {
                try
                {
                    File.Copy(Element, DestDir + Path.GetFileName(Element), true);
                    MovedFiles = true;
                }
                catch
                {
                    MovedFiles = false;
                    break;
                }
            }

            return MovedFiles;
        }


        //Go through and replace text in a file
        public static void ReplaceTextInFile(String[,] StringArray, String FileName, String NewFileName, bool DeleteOriginal)
        {

            // Lines are rewritten one at a time with WriteLine, so each output line ends with the
            // writer's newline, and empty lines are written as empty.
            StreamReader SourceStream = File.OpenText(FileName);
            StreamWriter DestStream = File.CreateText(NewFileName);

            String LineOfText;
            
            while ((LineOfText = SourceStream.ReadLine()) != null)
            {
                String NewLineOfText = "";

                if (LineOfText.Length > 0)
                {
                    NewLineOfText = LineOfText;
                    
                    // Length counts every element of the two-dimensional array, so halving it
                    // gives the row count: a 3x2 array has Length 6 and NoItems 3.
                    Int32 NoItems = StringArray.Length/2;

                    for (Int32 SA = 0; SA < NoItems; SA++)
                    {
                        String FakeString = StringArray[SA, 0];
                        String RealString = StringArray[SA, 1];

                        // Rows apply in order, so later rows see earlier results: rows {"a","b"}
                        // then {"b","c"} turn "a" into "c". An empty find string makes Replace
                        // throw ArgumentException.
                        NewLineOfText = NewLineOfText.Replace(FakeString, RealString);
                    }
                }

                DestStream.WriteLine(NewLineOfText);
            }

            SourceStream.Close();
            DestStream.Close();

            if (DeleteOriginal)
            {
                File.Delete(FileName);
            }

        }

        //Replace text using an array string of items, original string and the string return value
        public static String ReplaceTextInString(String[,] StringArray, String OrigString)
        {

            String NewString = OrigString;

            // Uses the same row count and in-order replacement as ReplaceTextInFile, applied to
            // one string.
            Int32 NoItems = StringArray.Length / 2;

            for (Int32 SA = 0; SA < NoItems; SA++)
            {
                String FakeString = StringArray[SA, 0];
                String RealString = StringArray[SA, 1];

                NewString = NewString.Replace(FakeString, RealString);
            }

            return NewString;

        }

        //Write the command to a batch file in the temp directory and run it
        public static void RunCommand(String CommandString)
        {
            
            String TempDir = Environment.GetEnvironmentVariable("TEMP");
            // The batch file name is fixed, so each call overwrites the one written before.
            String OutFileName = TempDir + "\\rt_command.bat";

            StreamWriter MyStreamWriter = File.CreateText(OutFileName);

            MyStreamWriter.WriteLine(CommandString);
            MyStreamWriter.Close();

            Process temp_proc = System.Diagnostics.Process.Start(OutFileName);

            // Blocks the caller until the batch file's process exits.
            temp_proc.WaitForExit();

        }
    }
}
