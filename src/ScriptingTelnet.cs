/*
 * Runs a line-based session over a TCP socket. Connect resolves the host and starts an
 * asynchronous receive loop in OnReceivedData. That loop strips terminal escape codes, answers the
 * host's terminal queries, writes filtered lines to the output stream and appends all received
 * text to strWorkingData. The WaitFor overloads poll that shared buffer until an expected string
 * appears or the timeout in seconds given to the constructor passes, then empty it. The send
 * methods pair a DoSend with such a wait, and all of them need the socket that Connect creates. A
 * host line starting with X ends the session.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Reflection;

namespace DatafeedClient
{
    public class ScriptingTelnet
    {
        /// <summary>
        /// Stays false until the first chunk arrives; that chunk goes into the buffer but is not
        /// written to the output.
        /// </summary>
        private bool processingResponse;
        /// <summary>
        /// Set after a chunk's last line is handled; from then on, a blank line can be written.
        /// </summary>
        private bool afterHeaders;
        private bool loggingIn;
        /// <summary>
        /// Set when the host sends a line starting with X, so the zero-byte read that follows
        /// counts as a planned logoff.
        /// </summary>
        private bool exiting;

        /// <summary>
        /// Length of the last line written; it starts at -1 so the first blank line after the
        /// headers still passes the filter.
        /// </summary>
        private int prevLineLength = -1;

        // local variables for keeping telnet state
        private IPEndPoint iep;
        private string address;
        private int port;
        private int timeout;
        private StreamWriter outputStream;
        private Socket s;
        // buffer for receiving data
        private byte[] m_byBuff = new byte[32767];
        private String strWorkingData = "";
        // guards strWorkingData, which the receive callback fills while a wait takes it
        private readonly object workingDataLock = new object();

        public ScriptingTelnet(String Address, int Port, int CommandTimeout, StreamWriter OutputStream)
        {
            address = Address;
            port = Port;
            timeout = CommandTimeout;
            outputStream = OutputStream;
            // Each write reaches the file at once.
            outputStream.AutoFlush = true;
        }

        public void closeOutputFile()
        {
            outputStream.Close();
        }

        // Callback Routine that the telnet socket uses to call back when data
        // has been received. Basically, it grabs the data, takes out control
        // characters, and appends the result to the strWorkingData
        private void OnReceivedData(IAsyncResult ar)
        {
            Socket sock = (Socket)ar.AsyncState;
            int bytesread;
            try
            {
                bytesread = sock.EndReceive(ar);
            }
            catch (ObjectDisposedException)
            {
                // Disconnect closed the socket while this receive was pending.
                return;
            }

            if (bytesread > 0)
            {
                string temp = CleanDisplay(Encoding.ASCII.GetString(m_byBuff, 0, bytesread));

                // "[c" asks for device attributes and "[6n" asks for the cursor position;
                // Negotiate answers each one.
                if (temp.IndexOf("[c") != -1)
                {
                    Negotiate(1);
                }

                if (temp.IndexOf("[6n") != -1)
                {
                    Negotiate(2);
                }

                if (processingResponse)
                {
                    // A chunk ends wherever the read ended, so the first and last pieces may be
                    // partial lines.
                    string[] tempOutputLines = Regex.Split(temp, "\r\n");

                    int j = 0;
                    foreach (string s in tempOutputLines)
                    {
                        // Leading '>' prompt characters and char 17 are removed before the line is
                        // tested.
                        string tempResult = s.TrimStart('>').TrimStart((Char)17);
                        j++;
                        // A blank line passes only when afterHeaders is set and the last written
                        // line was nonempty. After a blank is written, prevLineLength is 0, so a
                        // run of blanks collapses to one.
                        if ((prevLineLength != 0 && afterHeaders) || tempResult.Trim().Length != 0)
                        {
                            // begin telnet client logoff when the line starts with an X
                            if (tempResult.StartsWith("X"))
                            {
                                exiting = true;
                                break;
                            }
                            else if (tempResult.StartsWith("????"))
                            {
                                // A "????" line ends handling of the rest of this chunk. Lines
                                // starting with M, "T ", Q, G or > are never written.
                                break;
                            }
                            else if ((!tempResult.StartsWith("M")) && (!tempResult.StartsWith("T ")) && (!tempResult.StartsWith("Q")) && (!tempResult.StartsWith("G")) && (!tempResult.StartsWith(">")))
                            {
                                // handle cases where one or more empty lines of output are intended for display at client.
                                prevLineLength = tempResult.Length;

                                // for the last line of output we do not want to add an extra
                                // line ending.  In this way embedded \r\n will still get
                                // through in the text, but the end of the stream does not
                                // receive an unnecessary \r\n
                                if (j == tempOutputLines.Length)
                                {
                                    // Example: the chunk "abc\r\ndef" writes "abc" with a line
                                    // ending and "def" without one, so the next chunk continues
                                    // that line. A last piece ending in a lone \r or \n gets a
                                    // line ending.
                                    string tempOutput = tempResult.Trim('\r', '\n');
                                    if (tempOutput.Length > 0)
                                    {
                                        if (tempOutput.Equals(tempResult))
                                        {
                                            outputStream.Write(tempOutput);
                                        }
                                        else
                                        {
                                            outputStream.WriteLine(tempOutput);
                                        }
                                    }

                                    afterHeaders = true;
                                }
                                else
                                {
                                    outputStream.WriteLine(tempResult.Trim('\r', '\n'));
                                }
                            }
                        }
                    }
                }
                else
                {
                    processingResponse = true;
                }
                // Every chunk is appended, written or not, so WaitFor can match prompts in it. The
                // lock stops an append from racing WaitFor's take-and-clear.
                lock (workingDataLock)
                {
                    strWorkingData += temp;
                }

                // Re-arming the receive keeps the loop running; if BeginReceive throws, the loop
                // ends without notice.
                AsyncCallback recieveData = new AsyncCallback(OnReceivedData);

                try
                {
                    sock.BeginReceive(m_byBuff, 0, m_byBuff.Length, SocketFlags.None, recieveData, sock);
                }
                catch (Exception)
                {
                }
            }
            else if (!exiting)
            {
                // Zero bytes means the host closed the connection. Unless an X line came first,
                // the reason is logged and the process exits with code 1; loggingIn marks a
                // rejected login.
                if (loggingIn)
                    DfLogger.LogMessage("Invalid Login. Disconnecting...");
                else
                    DfLogger.LogMessage("Disconnected unexpectedly!");
                Environment.Exit(1);
                if (sock != null)
                {
                    sock.Shutdown(SocketShutdown.Both);
                    sock.Close();
                }
            }
        }

        // used to send data.
        private void DoSend(string strText)
        {
            try
            {
                // convert each input character to the ascii byte array.
                byte[] byteArray = new byte[strText.Length];
                // Each character becomes one byte. Convert.ToByte throws for characters above 255,
                // and the catch then drops the whole message, as it does for send failures.
                for (int i = 0; i < strText.Length; i++)
                {
                    byte b = Convert.ToByte(strText[i]);
                    byteArray[i] = b;
                }
                // send the data
                s.Send(byteArray, 0, byteArray.Length, SocketFlags.None);
            }
            catch (Exception)
            {
            }
        }

        private void Negotiate(int WhichPart)
        {
            string Response;
            // Case 1 replies ESC[?1;2c to the attributes query. Any other value reports the cursor
            // at row 24, column 80. Both replies are sent without a carriage return.
            if (WhichPart == 1)
            {
                StringBuilder Stuff = new StringBuilder();
                //[?1;2c
                Stuff.Append((char)0x1b);
                Stuff.Append('[');
                Stuff.Append('?');
                Stuff.Append('1');
                Stuff.Append(';');
                Stuff.Append('2');
                Stuff.Append('c');
                Response = Stuff.ToString();
            }
            else
            {
                //Escape [ 2 4 ; 8 0 R 
                StringBuilder Stuff = new StringBuilder();
                Stuff.Append((char)0x1b);
                Stuff.Append('[');
                Stuff.Append('2');
                Stuff.Append('4');
                Stuff.Append(';');
                Stuff.Append('8');
                Stuff.Append('0');
                Stuff.Append('R');
                Response = Stuff.ToString();
            }
            SendMessage(Response, true);
        }

        private string CleanDisplay(string input)
        {
            // The combined sequences that contain ESC[0m must be replaced before the plain ESC[0m
            // is removed last, or they would no longer match. DEC line-drawing 'x' becomes '|',
            // and reverse-video runs become '[' and ']'.
            input = input.Replace("\u001b(0x \u001b(B", "|");
            input = input.Replace("\u001b(0 x\u001b(B", "|");
            input = input.Replace("\u001b)0\u001b=\u001b>", "");
            input = input.Replace("\u001b[0m\u001b>", "");
            input = input.Replace("\u001b7\u001b[7m", "[");
            input = input.Replace("\u001b[0m*\u001b8\u001b[7m", "]");
            input = input.Replace("\u001b[0m", "");
            return input;
        }

        // attempts to open the socket and connect to the host
        public bool Connect()
        {
            IPHostEntry he;
            try
            {
                // A failed DNS lookup is logged and returns false.
                he = Dns.GetHostEntry(address);
            }
            catch (Exception e)
            {
                DfLogger.LogMessage(e.Message);
                return false;
            }

            IPAddress[] addr = he.AddressList;

            try
            {
                // create a new socket
                s = new Socket(addr[0].AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                // Only the first resolved address is tried. The connect is synchronous, and then a
                // single receive starts the OnReceivedData loop.
                iep = new IPEndPoint(addr[0], port);
                // connect the socket
                s.Connect(iep);
                AsyncCallback recieveData = new AsyncCallback(OnReceivedData);
                s.BeginReceive(m_byBuff, 0, m_byBuff.Length, SocketFlags.None, recieveData, s);
                return true;
            }
            catch (Exception)
            {
                if (s != null)
                    s.Close();
                return false;
            }
        }

        // Disconnects the Telnet Socket
        public void Disconnect()
        {
            // The pending receive then ends with ObjectDisposedException, which OnReceivedData
            // ignores.
            if (s.Connected)
                s.Close();
        }

        public int WaitFor(String DataToWaitFor, bool WaitForContinues)
        {
            // The result of the wait is passed on only when WaitForContinues is true; otherwise 0.
            int ret = WaitFor(DataToWaitFor);
            if (WaitForContinues)
                return ret;
            else
                return 0;
        }

        public int WaitFor(String DataToWaitFor)
        {
            DateTime dtEndWaitForTime = DateTime.Now;
            dtEndWaitForTime = dtEndWaitForTime.AddSeconds(timeout);
            long EndTime = dtEndWaitForTime.Ticks;
            long CurrentTime = 0;

            // Polls about every millisecond with a case-insensitive match; the buffer keeps
            // growing until it matches.
            while (strWorkingData.ToLower().IndexOf(DataToWaitFor.ToLower()) == -1)
            {
                // "X\r\n" anywhere means the host is logging off: the socket is disconnected and 0
                // is returned without clearing the buffer.
                if (strWorkingData.Contains("X\r\n"))
                {
                    s.Disconnect(false);
                    return 0;
                }
                if (!s.Connected)
                    throw new Exception("Connection lost!");

                // The deadline is checked against DateTime.Now ticks; missing it throws.
                CurrentTime = DateTime.Now.Ticks;
                if (CurrentTime > EndTime)
                    throw new Exception("Timed Out waiting for : " + DataToWaitFor);

                Thread.Sleep(1);
            }

            int ret = 0;
            String value;
            // The buffer is taken and cleared in one step. The result is 1 if the taken text
            // contains an uppercase M anywhere, so "M\r\n>" gives 1 and ">" gives 0.
            lock (workingDataLock)
            {
                value = strWorkingData;
                strWorkingData = "";
            }
            if (value.Contains("M")) //modify
                ret = 1;

            return ret;
        }

        public int WaitFor(String DataToWaitFor, String BreakCharacter)
        {
            DateTime dtEndWaitForTime = DateTime.Now;
            dtEndWaitForTime = dtEndWaitForTime.AddSeconds(timeout);
            long EndTime = dtEndWaitForTime.Ticks;
            long CurrentTime = 0;

            // Splits on every character of BreakCharacter. Example: "login:|password:" with "|"
            // gives two alternatives, so the result is 0 or 1.
            String[] arWaitStrings = DataToWaitFor.Split(BreakCharacter.ToCharArray());

            int WaitResult = -1;
            // The timeout is checked and a sleep taken before each scan. When several alternatives
            // are present, the highest index wins because later matches overwrite earlier ones.
            while (WaitResult == -1)
            {
                CurrentTime = DateTime.Now.Ticks;
                if (CurrentTime > EndTime)
                    throw new Exception("Timed Out waiting for : " + DataToWaitFor);
                Thread.Sleep(1);

                for (int i = 0; i < arWaitStrings.Length; i++)
                {
                    if (strWorkingData.ToLower().IndexOf(arWaitStrings[i].ToLower()) != -1)
                        WaitResult = i;
                }
            }

            lock (workingDataLock)
            {
                strWorkingData = "";
            }
            return WaitResult;
        }

        public void SendMessage(String Message, bool SuppressCarriageReturn)
        {
            // Appends a carriage return unless SuppressCarriageReturn is set.
            if (!SuppressCarriageReturn)
            {
                DoSend(Message + "\r");
            }
            else
                DoSend(Message);
        }

        public void SendMessage(String Message)
        {
            DoSend(Message + "\r");
        }

        public bool WaitAndSend(String WaitFor, String Message)
        {
            try
            {
                // Any exception from the wait, such as a timeout or a lost connection, returns
                // false and skips the send.
                this.WaitFor(WaitFor);
            }
            catch (Exception)
            {
                return false;
            }
            SendMessage(Message);
            return true;
        }

        // returns 0 for OK, -1 for Timeout
        public int SendAndWait(String Message, String WaitFor)
        {
            // The message ends in "\n" only, with no carriage return.
            SendMessage(Message + "\n", true);
            try
            {
                this.WaitFor(WaitFor);
            }
            catch (Exception)
            {
                return -1;
            }
            return 0;
        }

        // returns 0 for OK, 1 for modify, -1 for Timeout
        public int SendAndWait(String Message)
        {
            SendMessage(Message + "\n", true);
            int rp;
            try
            {
                // Waits for the ">" prompt and passes on WaitFor's 0 or 1.
                rp = WaitFor(">");
            }
            catch (Exception)
            {
                return -1;
            }
            return rp;
        }

        // returns 0 for OK, -1 for Timeout
        public int dfLogin(String user, String password)
        {
            // While loggingIn is set, a disconnect during this wait is logged as an invalid login;
            // finally clears it whether the wait succeeds or throws.
            loggingIn = true;
            DfLogger.LogMessage("Logging on user " + user);
            // User and password are sent joined with no separator, followed by "\n".
            SendMessage(user + password + "\n", true);

            try
            {
                WaitFor(">");
            }
            catch (Exception e)
            {
                DfLogger.LogMessage(e.Message);
                return -1;
            }
            finally
            {
                loggingIn = false;
            }

            // After the prompt, the client sends "T DCI" with the executing assembly's version and
            // does not wait for a reply.
            Version version = Assembly.GetExecutingAssembly().GetName().Version;

            SendMessage("T DCI " + version.ToString() + "\n", true);

            return 0;
        }

        // Extra Overload so you can specify the Break Character to use.
        public int SendAndWait(String Message, String WaitFor, String BreakCharacter)
        {
            // Unlike the other SendAndWait overloads, this one sends the message with no line
            // ending.
            SendMessage(Message, true);
            int rp;
            try
            {
                rp = this.WaitFor(WaitFor, BreakCharacter);
            }
            catch (Exception)
            {
                return -1;
            }
            return rp;
        }
    }
}
