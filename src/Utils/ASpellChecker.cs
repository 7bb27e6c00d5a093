/*
 * Checks a text box line by line through an aspell child process and asks the user about each
 * unknown word in a small dialog. Chosen replacements are spliced into the line at the reported
 * offset. The box text is rewritten once, after aspell has exited. When aspell cannot be started,
 * a message is shown and the box is left as it was.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;

namespace Utils
{
    /// <summary>
    /// Spell check of a text box through GNU Aspell run as "aspell -a" (ispell pipe protocol): each
    /// line goes in prefixed with '^'; for each unknown word aspell answers "&amp; word count offset:
    /// suggestions" or "# word offset", and a blank line ends the line. The user replaces or skips each
    /// word, and the box text is changed in place.
    /// </summary>
    public class ASpellChecker
    {
        TextBox box_;

        public ASpellChecker(TextBox box)
        {
            box_ = box;
        }

        public void Check()
        {
            ProcessStartInfo si = new ProcessStartInfo("aspell", "-a --lang=en --encoding=utf-8");
            si.UseShellExecute = false;
            si.RedirectStandardInput = true;
            si.RedirectStandardOutput = true;
            si.StandardOutputEncoding = Encoding.UTF8;
            Process p;
            try
            {
                p = Process.Start(si);
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                MessageBox.Show("Spell checker (aspell) can't be started: " + ex.Message);
                return;
            }
            // Discards the banner line aspell writes at start, so that the next reads are the
            // answers to the first line sent.
            p.StandardOutput.ReadLine();
            string[] lines = box_.Text.Split('\n');
            bool stop = false;
            for (int i = 0; i < lines.Length && !stop; i++)
            {
                // Bytes go straight to the base stream, so the line is sent as UTF-8 whatever
                // encoding the StandardInput writer uses.
                byte[] bytes = Encoding.UTF8.GetBytes("^" + lines[i].TrimEnd('\r') + "\n");
                p.StandardInput.BaseStream.Write(bytes, 0, bytes.Length);
                p.StandardInput.BaseStream.Flush();
                // Holds how much earlier replacements have lengthened or shortened this line,
                // since aspell's offsets refer to the line as it was sent.
                int shift = 0;
                string answer;
                // A blank line ends a line's answers; after Stop the remaining answers are still
                // read but ignored, so the pipe stays in step.
                while (!string.IsNullOrEmpty(answer = p.StandardOutput.ReadLine()))
                {
                    if (stop || (answer[0] != '&' && answer[0] != '#'))
                        continue;
                    int colon = answer.IndexOf(':');
                    string[] head = (colon < 0 ? answer : answer.Substring(0, colon)).Split(' ');
                    string word = head[1];
                    // The offset is the last header field: for "& teh 3 5" after an earlier change
                    // that made the line two characters longer, at is 5 - 1 + 2 = 6.
                    int at = int.Parse(head[head.Length - 1]) - 1 + shift;
                    // '#' answers have no colon and therefore no suggestions.
                    string[] sugg = colon < 0 ? new string[0] : answer.Substring(colon + 1).Split(new string[] { ", " }, StringSplitOptions.RemoveEmptyEntries);
                    string repl = Ask(word, sugg, ref stop);
                    // The replacement is made only when the word is still found at that index, so
                    // a wrong offset skips the word instead of damaging the line.
                    if (repl != null && at >= 0 && at + word.Length <= lines[i].Length && lines[i].Substring(at, word.Length) == word)
                    {
                        lines[i] = lines[i].Remove(at, word.Length).Insert(at, repl);
                        shift += repl.Length - word.Length;
                    }
                }
            }
            // Closing stdin ends aspell; joining with "\n" turns "\r\n" line ends into "\n".
            p.StandardInput.Close();
            p.WaitForExit();
            box_.Text = string.Join("\n", lines);
        }

        /// <summary>
        /// Asks the replacement of one word; null skips it, Stop ends the check.
        /// </summary>
        static string Ask(string word, string[] sugg, ref bool stop)
        {
            Form f = new Form();
            f.Text = "Spelling: " + word;
            f.StartPosition = FormStartPosition.CenterParent;
            f.ClientSize = new System.Drawing.Size(320, 200);
            TextBox te = new TextBox();
            // Starts with the first suggestion, or with the word itself when there is none.
            te.Text = sugg.Length > 0 ? sugg[0].Trim() : word;
            te.Dock = DockStyle.Top;
            ListBox lb = new ListBox();
            lb.Dock = DockStyle.Fill;
            foreach (string s in sugg)
                lb.Items.Add(s.Trim());
            lb.SelectedIndexChanged += delegate { if (lb.SelectedItem != null) te.Text = lb.SelectedItem.ToString(); };
            FlowLayoutPanel fl = new FlowLayoutPanel();
            fl.Dock = DockStyle.Bottom;
            fl.Height = 32;
            string[] texts = { "Replace", "Skip", "Stop" };
            DialogResult[] results = { DialogResult.OK, DialogResult.Ignore, DialogResult.Abort };
            for (int i = 0; i < texts.Length; i++)
            {
                Button b = new Button();
                b.Text = texts[i];
                b.DialogResult = results[i];
                fl.Controls.Add(b);
            }
            f.Controls.Add(lb);
            f.Controls.Add(te);
            f.Controls.Add(fl);
            DialogResult r = f.ShowDialog();
            // Closing the window gives Cancel, which stops the check just like the Stop button.
            stop = r == DialogResult.Abort || r == DialogResult.Cancel;
            return r == DialogResult.OK ? te.Text : null;
        }
    }
}
