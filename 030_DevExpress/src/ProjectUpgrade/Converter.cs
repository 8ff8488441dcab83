/*
 * Runs a FileProcessor on a background thread and mirrors its text notifications into a WinForms
 * TextBox, then raises OnConversionCompleted. Process records the box, seeds the shared output
 * buffer with the box's current text and starts the thread. The notification and completion
 * handlers then run on that worker thread and pass every change to the box through Control.Invoke.
 * A new run is refused while the previous thread is still alive.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Text;

namespace DevExpress.ProjectUpgrade {
	public class Converter          {
		public delegate void ConverterEventHandler(object sender, ConversionEventArgs e);
		// Fields
        TextBox teNotes;
		/// <summary>
		/// Full log text. It grows on every notification, so a periodic or final refresh can
		/// rebuild the box from it even after incremental updates stop.
		/// </summary>
		StringBuilder output = new StringBuilder();
		int counter; // for batching of output
		ConverterEventHandler convertionCompletedEventHandler;
		Thread thread;
		public event ConverterEventHandler OnConversionCompleted{
			add{convertionCompletedEventHandler += value;}
			remove{convertionCompletedEventHandler -= value;}
		}
		public void Process(ConversionParameters args, TextBox notes) {
			// A thread that is neither unstarted nor stopped is still converting. Listeners are
			// told at once with a completion carrying true, and no new thread starts.
			if(thread != null && thread.ThreadState != System.Threading.ThreadState.Unstarted && thread.ThreadState != System.Threading.ThreadState.Stopped) {
				MessageBox.Show("Conversion process already started.", "Attention", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				convertionCompletedEventHandler(this, new ConversionEventArgs(true));
				return;
			}
			teNotes = notes;
			// Clearing the buffer and then copying the box text into it makes the buffer match
			// what the user sees, so full refreshes keep earlier notes.
			output.Length = 0;
			output.Append(notes.Text);
			counter = 0;
			FileProcessor processor = CreateProcessor(args);
			processor.OnProcessCompleted += new FileProcessor.FileProcessorEventHandler(processor_OnProcessCompleted);
			processor.SendNotification += new FileProcessorNotificationHandler(OnSendNotification);
			thread = new Thread(new ThreadStart(processor.Process));
			thread.Start();
		}

		private void processor_OnProcessCompleted(object sender, ConversionEventArgs e) {
			UpdateDelegate updateDialog = delegate { 
                if(teNotes != null) {
                    teNotes.Text = output.ToString();
                    teNotes.SelectionStart = int.MaxValue;
                    teNotes.ScrollToCaret();
                }	
			};
			// Invoke blocks the worker until the UI thread has written the whole buffer, so
			// listeners are notified only after the box is complete.
			teNotes.Invoke(updateDialog);
			if(convertionCompletedEventHandler != null)
				convertionCompletedEventHandler(this, new ConversionEventArgs(e.WereErrors));
		}
		/// <summary>
		/// Subclasses can override this to supply a different FileProcessor for the same
		/// parameters.
		/// </summary>
		protected virtual FileProcessor CreateProcessor(ConversionParameters args){
			return new FileProcessor(args);
		}
		private void OnSendNotification(string text)
		{
            if(teNotes != null) {
                output.Append(text);
                counter++;
                // Notifications 1 to 199 are appended one by one. After that the box is rebuilt
                // from the buffer only on every 200th one, for example at 400 and 600, so the text
                // in between appears at the next multiple or at completion.
                if(counter < 200) {
                    UpdateDelegate batchOutput = delegate {
                        teNotes.Text += text;
                        teNotes.Update();
                        teNotes.SelectionStart = int.MaxValue;
                        teNotes.ScrollToCaret();
                    };
                    teNotes.Invoke(batchOutput);
                }
                else if(counter % 200 == 0) {
                    UpdateDelegate updateDialog = delegate {
                        if(teNotes != null) {
                            teNotes.Text = output.ToString();
                            teNotes.SelectionStart = int.MaxValue;
                            teNotes.ScrollToCaret();
                        }
                    };
                    teNotes.Invoke(updateDialog);
                }
            }
            else Console.Write(text);
		}
		#region private delegate UpdateDelegate
		private delegate void UpdateDelegate();
		#endregion
	}
}
