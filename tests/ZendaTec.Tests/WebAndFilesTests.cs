/*
 * Tests the web helper functions and the file-system utilities. Script registration runs in its
 * own AppDomain through Hosts.InOwnDomain. That body returns the six strings from GlobalFunctions,
 * followed by every script block the page holds, read by reflection from ClientScriptManager's
 * linked list. The file tests build a new temp tree holding src/a.txt and src/sub/b.txt, then copy
 * it, flatten it and replace text in it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web.UI;
using Xunit;

namespace ZendaTec.Tests
{
    public class WebAndFilesTests
    {
        [Fact]
        public void PageScriptsAreRegisteredEscaped()
        {
            string[] seen = (string[])Hosts.InOwnDomain(RegisterScriptsOnAPage);

            // The first six are return values: quotes, backslashes and line breaks come back
            // JavaScript-escaped, the URL-encoded forms turn a space into + and & or = into %26 or
            // %3d, and a blank message returns null.
            string[] returned = seen.Take(6).ToArray();
            Assert.Equal(new[] { "alert('It\\'s done\\nC:\\\\temp');", "alert('a\\'b');console.log('a\\'b');", null,
                "alert('a+b%26c');", "console.log('line\\r\\n');", "console.log('x%3dy');" }, returned);
            // The rest are the registered blocks; in any order they must equal the non-null
            // returns, so the blank message registered nothing.
            Assert.Equal(returned.Where(s => s != null).OrderBy(s => s), seen.Skip(6).OrderBy(s => s));
        }

        static void RegisterScriptsOnAPage()
        {
            Page page = new Page();
            // where Mono's ScriptManager.GetCurrent looks for the page's ScriptManager
            page.Items[typeof(ScriptManager).GetField("ScriptManagerKey", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)] = new ScriptManager();
            GlobalFunctions functions = new GlobalFunctions();
            List<string> seen = new List<string>
            {
                functions.AlertMessage(page, "It's done\nC:\\temp"),
                functions.AlertMessage(page, "a'b", true),
                functions.AlertMessage(page, "  "),
                functions.AlertMessageURLEncoded(page, "a b&c"),
                functions.ConsoleMessage(page, "line\r\n"),
                functions.ConsoleMessageURLEncoded(page, "x=y")
            };

            // then every block the page registered, in order
            BindingFlags fields = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
            // Walks the list from its head through each entry's Next field until null, collecting
            // every Script.
            for (object entry = typeof(ClientScriptManager).GetField("clientScriptBlocks", fields).GetValue(page.ClientScript);
                 entry != null; entry = entry.GetType().GetField("Next", fields).GetValue(entry))
                seen.Add((string)entry.GetType().GetField("Script", fields).GetValue(entry));
            AppDomain.CurrentDomain.SetData("result", seen.ToArray());
        }

        static string NewTree()
        {
            string root = Hosts.NewTempDir();
            Directory.CreateDirectory(Path.Combine(root, "src", "sub"));
            File.WriteAllText(Path.Combine(root, "src", "a.txt"), "alpha beta\n\ngamma\n");
            File.WriteAllText(Path.Combine(root, "src", "sub", "b.txt"), "b");
            return root;
        }

        [Fact]
        public void CopyAndReplace()
        {
            string root = NewTree();
            // CopyDirectory copies subfolders too and reports a missing source with false instead
            // of an exception.
            Assert.True(FileSystemUtils.CopyDirectory(Path.Combine(root, "src"), Path.Combine(root, "copy")));
            Assert.Equal("b", File.ReadAllText(Path.Combine(root, "copy", "sub", "b.txt")));
            Assert.False(FileSystemUtils.CopyDirectory(Path.Combine(root, "missing"), Path.Combine(root, "copy2")));

            // CopyFiles copies only the top-level files, so the flat folder holds a.txt but no sub
            // folder.
            Assert.True(FileSystemUtils.CopyFiles(Path.Combine(root, "src"), Path.Combine(root, "flat")));
            Assert.Equal(new[] { "a.txt" }, Directory.GetFileSystemEntries(Path.Combine(root, "flat")).Select(Path.GetFileName).ToArray());

            string[,] pairs = { { "alpha", "beta" }, { "beta", "delta" } };
            string source = Path.Combine(root, "src", "a.txt"), result = Path.Combine(root, "a.out");
            // Pairs apply in order: alpha becomes beta, then every beta becomes delta, so both
            // words end as delta; the true flag deletes the source.
            FileSystemUtils.ReplaceTextInFile(pairs, source, result, true);
            Assert.Equal("delta delta\n\ngamma\n", File.ReadAllText(result));
            Assert.False(File.Exists(source));
            Assert.Equal("delta!", FileSystemUtils.ReplaceTextInString(pairs, "alpha!"));

            Assert.Equal(Path.GetTempPath(), FileSystemUtils.GetTempDir());
            Environment.SetEnvironmentVariable("ProgramFiles(x86)", "/opt/x86");
            // In a 64-bit process the ProgramFiles(x86) variable decides the result; in a 32-bit
            // one the ProgramFiles folder does.
            Assert.Equal(IntPtr.Size == 8 ? "/opt/x86" : Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), FileSystemUtils.GetProgramFilesDir());
        }

        [Fact]
        public void RunCommandWritesTheBatchFileButHasNoCmd()
        {
            string temp = NewTree();
            Environment.SetEnvironmentVariable("TEMP", temp);
            // The command is written to rt_command.bat in TEMP before it is started; starting it
            // fails with Win32Exception because there is no cmd, yet the file remains.
            Assert.Throws<Win32Exception>(() => FileSystemUtils.RunCommand("echo hello"));
            Assert.Equal("echo hello\n", File.ReadAllText(Path.Combine(temp, "rt_command.bat")));
        }
    }
}
