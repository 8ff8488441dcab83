/*
 * Runs one conversion pass and collects every progress message from the processor into a buffer
 * that starts with the notes box's existing text. The whole buffer is written back to the box at
 * the end. With no box, messages go straight to the console.
 */
using System;
using System.Text;
using System.Windows.Forms;

using DevExpress.ProjectUpdater;

namespace CSProjUpdate {
    public class Converter {
        private TextBox teNotes;
        private StringBuilder output = new StringBuilder();
        private int counter;
        public void Process(ConversionParameters args, TextBox notes) {
            teNotes = notes;
            output.Length = 0;
            if(notes != null) {
                output.Append(notes.Text);
            }
            counter = 0;
        
            FileProcessor fileProcessor = CreateProcessor(args);
            fileProcessor.SendNotification += new FileProcessorNotificationHandler(OnSendNotification);
            fileProcessor.Process();
            if(teNotes != null) {
                teNotes.Text = output.ToString();
            }
        }
        protected virtual FileProcessor CreateProcessor(ConversionParameters args) {
            return new FileProcessor(args);
        }
        private void OnSendNotification(string text) {
            if(teNotes != null) {
                output.Append(text);
                counter++;
                // The counter is incremented before this test, so only the first 199 messages are
                // echoed live and repainted. Later ones reach the box only when Process writes the
                // full buffer.
                if(counter < 200 ) {
                    teNotes.Text += text;
                    teNotes.Update();
                }
            } else {
                Console.Write(text);
            }
        }
    }
}
