/*
 * Drives a serial or IrDA link to a device and sends it a program image read from an S-format
 * (.mot) file. The constructor fills missing INI keys, and FormMain_Load builds the port list,
 * opens RKComm and starts timer1. From then on the RKComm event handlers and timer1_Tick move the
 * shared m_State through the connect handshake, while Comm_OnComm also queues raw reply bytes in
 * m_RcvBuffer. btnGO_Click runs the transfer on the UI thread, polling m_State and m_RcvBuffer
 * with Sleep and DoEvents, and sends ADDR, DATA and END frames with WaitResponse after each. After
 * every attempt it closes and reopens the port, so the handshake starts again from enumWait.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using IrDAComm;

namespace GW3_Program_Loader
{
    public partial class FormMain : Form
    {
        /// <summary>
        /// Synchronized because Comm_OnComm fills it while the wait loops in btnGO_Click and
        /// WaitResponse drain it.
        /// </summary>
        private Queue m_RcvBuffer = Queue.Synchronized(new Queue());

        /// <summary>
        /// Shared state of the link: the RKComm handlers advance it as replies and connect events
        /// arrive, timer1_Tick acts on it every tick, and the wait loops in btnGO_Click poll it
        /// until it reaches the state they need or enumError.
        /// </summary>
        private ProcState m_State = ProcState.enumWait;
        /// <summary>
        /// The link sits in enumWait until a connection exists, enumConnectIng while an IrDA
        /// connect is pending, enumConnect after connecting, enumNop once the RC query is sent and
        /// enumOnLine on its matching reply. The enumTranse values track the transfer handshake and
        /// the transfer itself. enumTargetFail and enumError are left only by a connect or
        /// disconnect event or by the reset at the end of btnGO_Click.
        /// </summary>
        enum ProcState
        {
            enumNop,
            enumWait,
            enumConnectIng,
            enumConnect,
            enumOnLine,
            enumTranseContact,
            enumTransePreparing,
            enumTranseReady,
            enumTranse,
            enumTargetFail,
            enumError
        }
		
        /// <summary>
        /// Program number shown in the window title by FormMain_Load.
        /// </summary>
        const string PNO	  = "06098";
        /// <summary>
        /// Payload bytes per DATA and END frame. Each such frame is a 4-byte tag, DataFrameLen
        /// bytes and a checksum, 133 bytes in all, so the checksum sits at index 132.
        /// </summary>
        const int DataFrameLen = 128;

        private RKComm m_Comm;
        private IniFile m_INI;

        private string m_ApplicationStartupPath;

        public FormMain()
        {
            // Both the INI file and the starting folder of the .a43 dialog come from the current
            // directory at construction, not from the executable's folder.
            m_ApplicationStartupPath = System.IO.Directory.GetCurrentDirectory();

            m_INI = new IniFile( System.IO.Path.Combine(
                                 m_ApplicationStartupPath,
                                 Application.ProductName + ".ini" ) );

            // "NA" marks a missing key, and each missing key is seeded from the application
            // settings so FormMain_Load can read all five unconditionally. A key whose stored
            // value is literally NA is treated as missing as well.
            if ( m_INI.GetValue("COMM", "PORT", "NA") == "NA" )
            {
                m_INI["COMM","PORT"] = Properties.Settings.Default.COMM_PORT;
            }
            if ( m_INI.GetValue("COMM", "IRDA_CYCLE_TIME", "NA") == "NA" )
            {
                m_INI["COMM","IRDA_CYCLE_TIME"] = Properties.Settings.Default.COMM_IRDA_CYCLE_TIME.ToString();
            }
            if ( m_INI.GetValue("COMM", "SEARCH_VID", "NA") == "NA" )
            {
                m_INI["COMM","SEARCH_VID"] = Properties.Settings.Default.COMM_SEARCH__VIDPID;
            }
            if ( m_INI.GetValue("FILE", "AUTO_FILE", "NA") == "NA" )
            {
                m_INI["FILE","AUTO_FILE"] = Properties.Settings.Default.AUTO_FILE;
            }
            if ( m_INI.GetValue("FILE", "ROM_FILE", "NA") == "NA" )
            {
                m_INI["FILE","ROM_FILE"] = "";
            }
            InitializeComponent();
        }

        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closes the log opened at the end of FormMain_Load.
            BaseAppLog.Close();
        }

        private void FormMain_Load(object sender, EventArgs e)
        {
            string strPort       = m_INI["COMM","PORT"];
            string strSearchVID  = m_INI["COMM","SEARCH_VID"];
            string strAutoFile   = m_INI["FILE","AUTO_FILE"];
            string strRomFile    = m_INI["FILE","ROM_FILE"];
            int iIrDACycleTime;
            // An empty or unparsable cycle time falls back to the settings default instead of
            // failing the load.
            if ( !int.TryParse( m_INI["COMM", "IRDA_CYCLE_TIME"], out iIrDACycleTime ) )
            {
                iIrDACycleTime     = Properties.Settings.Default.COMM_IRDA_CYCLE_TIME;
            }
            this.Text = "ALTEVIO GW-3 Program Loader (Pno." + PNO + ")";

            cbxPort.Items.Clear();

            //--- find IrDA device
            string strIrDA = RKComm.GetIrDA();

            // GetIrDA returns an empty string when no IrDA device is found. Otherwise the IrDA
            // entry is listed first, ahead of the USB serial ports matched by SEARCH_VID.
            if ( strIrDA != "" )
            {
                cbxPort.Items.Add( strIrDA );
            }

            //--- find usb device
            string[] strPortArray = RKComm.GetUsbSerials( strSearchVID );
            foreach (string sp in strPortArray)
            {
                cbxPort.Items.Add(sp);
            }

            //--- select a port
            cbxPort.Text      = strPort;

            // With no port at all the application exits before m_Comm or the timer are set up.
            if ( cbxPort.Items.Count == 0 )
            {
                MessageBox.Show("Not found available port.");
                Application.Exit();
                return;
            }

            // The first listed port, IrDA when one was found, stands in for a stored port that is
            // not listed.
            if ( cbxPort.SelectedIndex < 0 )
            {
                cbxPort.SelectedIndex = 0;
            }

            // Reads back the port actually selected, which differs from the INI value when that
            // port was not listed, and that is the one opened below.
            strPort = cbxPort.Text;

            // Handlers are attached only after the initial selection, so setting the selection
            // above does not run cbxPort_SelectedIndexChanged against an m_Comm that does not
            // exist yet.
            cbxPort.SelectedIndexChanged        += new EventHandler(cbxPort_SelectedIndexChanged);
            // GO stays disabled until Comm_OnComm or timer1_Tick reports the target ready or on
            // line.
            btnGO.Enabled                        = false;
            btnSFile.Click                      += new EventHandler(btnSFile_Click);
            btnGO.Click                         += new EventHandler(btnGO_Click);

            tbxSFile.Text                        = strRomFile;

            // tbxAutoFile is created hidden in the designer and here only holds the AUTO_FILE
            // value.
            tbxAutoFile.Text                     = strAutoFile;
            tbxAutoFile.DoubleClick             += new EventHandler(tbxAutoFile_DoubleClick);
            
            //--- open port
            m_Comm                  = new RKComm( strPort, iIrDACycleTime );
            m_Comm.OnConnect       += new EventHandler<SerialEventArgs>( Comm_OnConnect );
            m_Comm.OnDisconnect    += new EventHandler<SerialEventArgs>( Comm_OnDisconnect );
            m_Comm.OnComm          += new EventHandler<SerialEventArgs>( Comm_OnComm );
            // Events are wired before Open so a connect or reply arriving right after opening
            // reaches the handlers.
            m_Comm.Open();

            // Starts the 500 ms status poll that drives discovery and the RC query.
            timer1.Enabled          = true;

            //--- log ---
            {
                // Logs go to a Log folder one level above the per-user application data folder,
                // one file per day named "<executable name>.yyyyMMdd.log".
                string LOG_DIR  = Path.Combine(
                                  Application.UserAppDataPath + @"\..",
                                  "Log" );

                string LOG_NAME = Path.GetFileNameWithoutExtension( Application.ExecutablePath ) +
                                  "." +
                                  DateTime.Now.ToString(@"yyyyMMdd");

                BaseAppLog.Open( LOG_DIR, LOG_NAME + ".log" );
                BaseAppLog.Write( "{0} START\n", DateTime.Now.ToString(@"HH:mm:ss.fff") );
            }
        }

        private void cbxPort_SelectedIndexChanged(object sender, EventArgs e)
        {
            string strPort = cbxPort.Text;
            
            // Reselecting the current port does nothing. A new port is stored in the INI, the
            // state is reset to enumWait and the link is reopened, so the timer starts discovery
            // again.
            if ( m_Comm.PortName != strPort )
            {
                m_INI["COMM","PORT"] = strPort;
                m_Comm.PortName      = strPort;
                m_State              = ProcState.enumWait;
                m_Comm.Open();
            }
        }

        private void tbxAutoFile_DoubleClick(object sender, EventArgs e)
        {
            //--- ファイルを指定する
            OpenFileDialog OpenFileDlg = new OpenFileDialog();
            // Shows only .a43 files and starts in the startup folder with the current value
            // preselected; Cancel leaves the text unchanged.
            OpenFileDlg.InitialDirectory  = m_ApplicationStartupPath;
            OpenFileDlg.AddExtension      = true;
            OpenFileDlg.CheckFileExists   = true;
            OpenFileDlg.CheckPathExists   = true;
            OpenFileDlg.DefaultExt        = ".a43";
            OpenFileDlg.Filter            = "S format(*.a43)|*.a43";
            OpenFileDlg.FilterIndex       = 1;
            OpenFileDlg.Multiselect       = false;
            OpenFileDlg.ReadOnlyChecked   = true;
            OpenFileDlg.ShowReadOnly      = false;
            OpenFileDlg.RestoreDirectory  = true;
            OpenFileDlg.FileName          = tbxAutoFile.Text;

            if ( OpenFileDlg.ShowDialog( this ) == DialogResult.OK )
            {
                tbxAutoFile.Text = OpenFileDlg.FileName;                
            }
        }

        private void btnSFile_Click(object sender, EventArgs e)
        {
            //--- ファイルを指定する
            OpenFileDialog OpenFileDlg = new OpenFileDialog();
            // Picks the .mot file to transfer. The file is only checked for existence, and saved
            // to the INI, when GO is pressed.
            OpenFileDlg.AddExtension    = true;
            OpenFileDlg.CheckFileExists = true;
            OpenFileDlg.CheckPathExists = true;
            OpenFileDlg.DefaultExt      = ".mot";
            OpenFileDlg.Filter          = "S format(*.mot)|*.mot";
            OpenFileDlg.FilterIndex     = 1;
            OpenFileDlg.Multiselect     = false;
            OpenFileDlg.ReadOnlyChecked = true;
            OpenFileDlg.ShowReadOnly    = false;
            OpenFileDlg.RestoreDirectory = true;

            if ( OpenFileDlg.ShowDialog( this ) == DialogResult.OK )
            {
                tbxSFile.Text = OpenFileDlg.FileName;
            }
        }

        private void btnGO_Click(object sender, EventArgs e)
        {
            // Inputs are locked for the whole transfer. The reset after the try block re-enables
            // them whatever the outcome, but leaves GO disabled until the target reports ready
            // again.
            btnSFile.Enabled  = btnGO.Enabled = tbxSFile.Enabled = tbxAutoFile.Enabled = false;
            pbarTranse.Value  = 0;
            // Counts acknowledgement bytes ('P' and 'A') across all phases and is shown in
            // lblReceive; as a ushort it wraps to 0 after 65535.
            ushort recvctr    = 0;
            try
			{

                // Existence is checked before anything is sent, so a bad path fails without
                // touching the link.
                if ( tbxSFile.Text.Trim() == "" || 
                     !File.Exists( tbxSFile.Text.Trim() ) )
                {
                    throw new RKException( "S file is not specified or does not exist in the folder" );
                }

                m_INI["FILE","ROM_FILE"] = tbxSFile.Text.Trim();

                BaseAppLog.Write( "{0} GO \n", DateTime.Now.ToString(@"HH:mm:ss.fff") );

				// When the target has already reported ready (an 'R' byte, or 'N' during enumNop,
				// in Comm_OnComm), the WU handshake is skipped.
				if( m_State != ProcState.enumTranseReady )
				{
                    m_State = ProcState.enumTranseContact;
					
                    // Framed text command: STX, the command text and ETX, then the two-hex-digit
                    // sum from CalculateSum over everything so far including STX and ETX, then
                    // EOT.
                    String SendData = "\x02" + "0001WU,W,";
                    SendData += "\x03";
                    SendData += CalculateSum(SendData);
                    SendData += "\x04";

					m_Comm.Send( SendData );

					// Phase one waits up to 3 seconds for Comm_OnComm to see the WU reply. An ACK
					// at byte 10 moves the state to enumTransePreparing, and anything else moves
					// it to enumError.
					DateTime TimeOutTime = DateTime.Now;
					TimeOutTime = TimeOutTime.AddSeconds( 3 );

					bool bPrepared = false;
					do
					{
						if( m_State == ProcState.enumTransePreparing )
						{
							bPrepared = true;
							break;
						}
						else if( m_State == ProcState.enumError )
						{
                            throw new RKException( "The transfer destination is not ready. [NAK] received" );
						}
						// Sleep plus DoEvents keeps the window responsive and lets timer1 update
						// the status while this handler is still running. The controls stay
						// disabled, so GO cannot be pressed again meanwhile.
						System.Threading.Thread.Sleep(1);
						System.Windows.Forms.Application.DoEvents();
					}while( TimeOutTime >= DateTime.Now );

					if( !bPrepared )
					{
						throw new RKException( "No response (Timeout)" );
					}

					// Phase two waits up to 60 seconds for enumTranseReady, which is set by
					// Comm_OnConnect or by an 'R' byte while preparing.
					TimeOutTime = DateTime.Now;
					TimeOutTime = TimeOutTime.AddSeconds( 60 );
					bool bReady = false;
					do
					{
						if( m_State == ProcState.enumTranseReady )
						{
							bReady = true;
							break;
						}
						else if( m_State == ProcState.enumError )
						{
							throw new RKException( "転送先の準備が出来てません。" );
						}
						System.Threading.Thread.Sleep(1);
						System.Windows.Forms.Application.DoEvents();
					}while( TimeOutTime >= DateTime.Now );

					if( !bReady )
					{
						throw new RKException( "応答がありません。(タイムアウト)" );
					}
				}

                // ADDR frame: the tag, a 24-bit start address with the most significant byte
                // first, and a checksum over the first 7 bytes. The address is filled in once the
                // file is loaded.
                byte[] CmdSET	= new byte[ 8];
                CmdSET[ 0]		= (byte)'A';
                CmdSET[ 1]		= (byte)'D';
                CmdSET[ 2]		= (byte)'D';
                CmdSET[ 3]		= (byte)'R';

                // DATA frame buffer reused for every block: bytes 4 to 131 carry the block and
                // byte 132 its checksum.
                byte[] CmdDATA	= new byte[ DataFrameLen + 5];
                CmdDATA[ 0]		= (byte)'D';
                CmdDATA[ 1]		= (byte)'A';
                CmdDATA[ 2]		= (byte)'T';
                CmdDATA[ 3]		= (byte)'A';

                byte[] CmdEND	= new byte[ DataFrameLen + 5];
                CmdEND[ 0]		= (byte)'E';
                CmdEND[ 1]		= (byte)'N';
                CmdEND[ 2]		= (byte)'D';
                CmdEND[ 3]		= (byte)' ';

                // The END frame carries a block of 0xFF bytes and, like the other frames, a
                // checksum that makes all 133 bytes sum to 0 modulo 256.
                for( int i = 0; i < DataFrameLen; i++ )
                {
                    CmdEND[ 4 + i] = 0xFF;
                }
				CmdEND[ 132]		= CheckSum( CmdEND, ( DataFrameLen + 4 ) );

                // Runs only if the state has moved away from enumTranseReady since the handshake
                // above. It then waits up to 10 seconds for reply bytes, and every one of them
                // must be 'P'.
                if( m_State != ProcState.enumTranseReady )
				{
                    DateTime TimeOutTime = DateTime.Now;
                    TimeOutTime = TimeOutTime.AddSeconds(10);

                    bool bReceived = false;
                    do
                    {
                        if( m_RcvBuffer.Count > 0 )
                        {
                            while( m_RcvBuffer.Count > 0 )
                            {
                                byte ch = (byte)m_RcvBuffer.Dequeue();

                                if( ch != 'P' )
                                {
                                    throw new RKException( "Invalid data received" );
                                }
                                recvctr++;
                                lblReceive.Text = recvctr.ToString();
                                lblReceive.Refresh();
                                System.Windows.Forms.Application.DoEvents();
                            }
                            // The queue was just drained, so Clear here only drops bytes
                            // Comm_OnComm added after the last Count check.
                            m_RcvBuffer.Clear();
                            bReceived = true;
                            break;
                        }
                        System.Threading.Thread.Sleep(1);
                        System.Windows.Forms.Application.DoEvents();
                    }while( TimeOutTime >= DateTime.Now );

                    if( !bReceived )
                    {
                        throw new RKException( "No response (Timeout)" );
                    }
                }

				// From here on Comm_OnDisconnect turns a lost link into enumError, and
				// Comm_OnConnect leaves the state unchanged.
				m_State = ProcState.enumTranse;

				// The file is loaded only after the link is ready, and exceptions raised while
				// loading it land in the general catch below.
				RomObject.MotFile Sfile = new RomObject.MotFile( tbxSFile.Text, 0, 278527 );
		
				ulong PrgFrameTopAdd;
				PrgFrameTopAdd = Sfile.GetDataTopAddress();
		
				// Example: a top address of 0x012340 gives the bytes 0x01, 0x23 and 0x40; the byte
				// casts drop any bits above bit 23.
				CmdSET[ 4]		= (byte)( PrgFrameTopAdd >> 16 );
				CmdSET[ 5]		= (byte)( PrgFrameTopAdd >> 8 );
				CmdSET[ 6]		= (byte)( PrgFrameTopAdd );
				CmdSET[ 7]		= CheckSum( CmdSET, 7 );

				// Stale bytes are dropped before ADDR is sent, so WaitResponse only sees the reply
				// to this frame.
				m_RcvBuffer.Clear();

				m_Comm.Send( CmdSET );

				WaitResponse( ref recvctr );

				// Progress counts bytes. With 300 data bytes the bar steps to 128, then 256, then
				// stops at its Maximum of 300.
				pbarTranse.Maximum	= (int)Sfile.GetDataLength();
				pbarTranse.Value	= 0;
				pbarTranse.Step		= DataFrameLen; 

				while( !Sfile.EndOfData() )
				{
                    // Shows the address of the block about to be sent, before it is advanced by
                    // one frame.
                    lblSFormat.Text	= PrgFrameTopAdd.ToString("X");
					lblSFormat.Refresh();
					
                    PrgFrameTopAdd += DataFrameLen;
					pbarTranse.PerformStep();

					byte[] bdat		= Sfile.Read( DataFrameLen );
					// Only bdat.Length bytes are copied at offset 4. The checksum is then taken
					// over the tag and all 128 payload positions.
					Array.Copy( bdat, 0, CmdDATA, 4, bdat.Length );
					CmdDATA[ 132]	= CheckSum( CmdDATA, 132 );

					// Only one frame is in flight at a time: each DATA frame waits for its
					// acknowledgement before the next block is read.
					m_Comm.Send( CmdDATA );

					WaitResponse( ref recvctr );
				}

				m_Comm.Send( CmdEND );
				WaitResponse( ref recvctr );
                
                BaseAppLog.Write( "{0} OK \n", DateTime.Now.ToString(@"HH:mm:ss.fff") );
                MessageBox.Show( "Transfer Completed", "Success", MessageBoxButtons.OK, MessageBoxIcon.Information );
            }
            catch ( RKException RKex )
			{
				// RKException carries the protocol messages raised above. Any other exception, for
				// example from loading the file or from the port, gets a generic title.
				MessageBox.Show( RKex.Message,"Transmit error" , MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
			catch ( Exception ex )
			{
				MessageBox.Show( ex.Message,"Error" , MessageBoxButtons.OK, MessageBoxIcon.Error );
			}

			// Whatever happened, the port is closed, the state is reset to enumWait and the port
			// is reopened. The target must therefore go through the connect handshake again before
			// GO is enabled.
			m_Comm.Close();
            
            // The timer stays off until the reset is complete and the port reopened, so the next
            // tick begins from enumWait.
            timer1.Enabled          = false;

			btnSFile.Enabled = tbxSFile.Enabled = tbxAutoFile.Enabled = true;
			m_State			= ProcState.enumWait;
			pbarTranse.Value = 0;
            lblReceive.Text	= "";
			lblSFormat.Text	= "";
			tsslState.Text	= " Ready...";
            EnableGo( false );

            m_Comm.Open();

            timer1.Enabled = true;
		}

		/// <summary>
		/// Waits up to 60 seconds for at least one reply byte. Every queued byte must be 'A', and
		/// each one adds to RecvCtr and updates lblReceive. The method returns after draining
		/// whatever arrived in that first batch. It throws RKException on a byte other than 'A' or
		/// on timeout.
		/// </summary>
		private void WaitResponse( ref ushort RecvCtr )
		{
			DateTime TimeOutTime = DateTime.Now;
			TimeOutTime = TimeOutTime.AddSeconds( 60 );

			do
			{
				if( m_RcvBuffer.Count > 0 )
				{
					while( m_RcvBuffer.Count > 0 )
					{
						byte ch = (byte)m_RcvBuffer.Dequeue();
						if( ch != 'A' )
						{
							throw new RKException( "無効なデータを受信しました。" );
						}
						RecvCtr += 1;
                        lblReceive.Text	= RecvCtr.ToString();
                        lblReceive.Refresh();
                        System.Windows.Forms.Application.DoEvents();
					}
					m_RcvBuffer.Clear();
					return;
				}
				System.Threading.Thread.Sleep(1);
				System.Windows.Forms.Application.DoEvents();
			}while( TimeOutTime >= DateTime.Now );

			throw new RKException( "応答がありません。(タイムアウト)" );
		}

		/// <summary>
		/// Returns the two's complement of the byte sum of code[0] through code[len-1], so those
		/// bytes plus the result sum to 0 modulo 256. Example: bytes totalling 0x13 give 0xED, and
		/// 0x13 + 0xED = 0x100.
		/// </summary>
		private byte CheckSum( byte[] code, int len )
		{
			byte check_sum;
			check_sum = 0;
			for( int i = 0; i < len; i++ )
			{
				// Byte addition wraps modulo 256 because arithmetic is unchecked by default.
				check_sum += code[ i ];
			}
			check_sum = (byte)( ~check_sum + 1 );
			return check_sum;
		}

		/// <summary>
		/// Adds up the UTF-16 code units of the frame, negates the total and keeps its low byte as
		/// two uppercase hex digits. Example: a total of 0x1A3 gives -0x1A3, formatted as FFFFFE5D,
		/// so the result is "5D"; 0x1A3 + 0x5D = 0x200.
		/// </summary>
		public String CalculateSum( string calStr )
		{
			int sumData = 0;
			
			foreach ( char kDat in calStr )
			{
				sumData += kDat;
			}

            String sumStr = String.Format("{0,4:X}", -sumData );
            sumStr = sumStr.Substring(sumStr.Length - 2, 2).PadLeft(2, '0');
    
			return sumStr;
		}

        /// <summary>
        /// A link-level connect completes the preparing step of a transfer and is ignored during
        /// the other transfer steps. In any other state it moves to enumConnect, so the next tick
        /// sends the RC query.
        /// </summary>
        private void Comm_OnConnect(object sender, SerialEventArgs e)
        {
            switch ( m_State )
            {
                case ProcState.enumTransePreparing:
                {
                    m_State = ProcState.enumTranseReady;
                    break;
                }
                case ProcState.enumTranseContact:
                case ProcState.enumTranseReady:
                case ProcState.enumTranse:
                {
                    break;
                }
                default:
                {
                    m_State = ProcState.enumConnect;
                    break;
                }
            }
        }

        /// <summary>
        /// A link-level disconnect during the data transfer marks enumError and is ignored during
        /// the handshake. In any other state it returns to enumWait, so the tick looks for a device
        /// again.
        /// </summary>
        private void Comm_OnDisconnect(object sender, SerialEventArgs e)
        {
            switch ( m_State )
            {
                case ProcState.enumTranse:
                {
                    m_State = ProcState.enumError;
                    break;
                }
                case ProcState.enumTranseContact:
                case ProcState.enumTransePreparing:
                case ProcState.enumTranseReady:
                {
                    break;
                }
                default:
                {
                    m_State = ProcState.enumWait;
                    break;
                }
            }
        }

        /// <summary>
        /// Runs for each received chunk. Every byte is queued first, then STX-framed text replies
        /// and 'R' replies are consumed here by clearing the queue. That leaves only
        /// acknowledgement bytes such as 'A' and 'P' for the wait loops.
        /// </summary>
        private void Comm_OnComm(object sender, SerialEventArgs e)
        {
            foreach (byte b in e.ReceiveArray)
            {
                m_RcvBuffer.Enqueue(b);
            }

            if ( e.ReceiveArray[0] == BaseComm.bSTX )
            {
                // The reply text starts after STX. Its prefix separates the RC reply, which must
                // name MODEL_NAME to count as on line, from the WU reply and from anything else,
                // which counts as a target failure.
                String cmdstr = Encoding.ASCII.GetString( e.ReceiveArray, 1, e.ReceiveArray.Length - 1 );
                
                if ( cmdstr.StartsWith( "0001RC,R," + Properties.Settings.Default.MODEL_NAME ) )
                {
                    m_State = ProcState.enumOnLine;
                }
                else if ( cmdstr.StartsWith( "0001WU,W" ) )
                {
                    // Byte 10 follows STX and the nine characters of "0001WU,W,", matching the
                    // layout of the command sent.
                    if ( e.ReceiveArray[10] == BaseComm.bACK )
                    {
                        m_State = ProcState.enumTransePreparing;
                    }
                    else
                    {
                        m_State = ProcState.enumError;
                    }
                }
                else
                {
                    m_State = ProcState.enumTargetFail;
                }

                m_RcvBuffer.Clear();
                return;
            }
            
			// A leading 'R' means ready. From the idle states it also enables GO, and while
			// preparing it completes the WU handshake.
			if( e.ReceiveArray[0] == 'R' )
			{
				if( m_State == ProcState.enumWait    ||
                    m_State == ProcState.enumConnect ||
                    m_State == ProcState.enumNop )
				{
					m_State = ProcState.enumTranseReady;
                    EnableGo( true );
				}
				else if( m_State == ProcState.enumTransePreparing )
				{
					m_State = ProcState.enumTranseReady;
				}
                m_RcvBuffer.Clear();
                return;
            }

            // 'N' counts as ready only right after the RC query was sent.
            if ( m_State == ProcState.enumNop && e.ReceiveArray[0] == 'N' )
            {
                m_State = ProcState.enumTranseReady;
                EnableGo( true );
                m_RcvBuffer.Clear();
            }
        }

        private delegate void EnableGoCallback(bool state);
        /// <summary>
        /// RKComm events may arrive off the UI thread, so in that case the button is set through
        /// Invoke.
        /// </summary>
        private void EnableGo(bool state)
        {
            if (this.InvokeRequired)
            {
                EnableGoCallback d = new EnableGoCallback(EnableGo);
                this.Invoke(d, new object[] { state });
            }
            else
            {
                btnGO.Enabled       = state;       
            }
        }

        /// <summary>
        /// Polls m_State every 500 ms to update the status strip and advance the connection.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            // Disabled while running, so ticks do not pile up behind slow work such as IrDA
            // discovery.
            timer1.Enabled      = false;

            switch ( m_State )
            {
                case ProcState.enumWait:
                {
                    tsslState.Text      = " Ready...";

                    //--- IrDA ---
                    if ( m_Comm.PortName == "IrDA" )
                    {
                        // Discovery runs only for the IrDA port. The first device found is
                        // connected to, and Comm_OnConnect later moves the state on; with no
                        // device, the next tick tries again.
                        RkIrDAComm irda = new RkIrDAComm();
                        System.Collections.Generic.List<IrDADeviceInfo> list = irda.GetForDeviceList( null );

                        if( list.Count > 0 )
                        {
                            m_State = ProcState.enumConnectIng;
                            m_Comm.Connect( list[ 0].DeviceAddress );
                        }
                    }

                    EnableGo( false );
                    break;
                }
                case ProcState.enumConnectIng:
                {
                    tsslState.Text      = " Connecting...";
                    EnableGo( false );
                    break;
                }
                case ProcState.enumConnect:
                {
                    tsslState.Text      = " Connect...";
                    // Sends the RC query once and moves to enumNop, so the next tick does not
                    // resend it. Comm_OnComm moves on from enumNop when the reply arrives.
                    String SendData     = "\x02" + "0001RC,R,";
                    SendData           += "\x03";
                    SendData           += CalculateSum( SendData );
                    SendData           += "\x04";
                    m_Comm.Send( SendData );
                    m_State             = ProcState.enumNop;
                    break;
                }
                case ProcState.enumOnLine:
                {
                    // Being on line enables GO, and pressing GO then runs the WU handshake because
                    // the state is not enumTranseReady.
                    EnableGo( true );
                    lblReceive.Text      = lblSFormat.Text = "";
                    tsslState.Text   = " ON Line...";
                    break;
                }
                 case ProcState.enumTransePreparing:
                {
                    tsslState.Text  = " Transfer Preparing.";
                    break;
                }
                 case ProcState.enumTranseReady:
                {
                    tsslState.Text  = " Transfer Ready.";
                    break;
                }
                 case ProcState.enumTranse:
                {
                    tsslState.Text  = " Transfer...";
                    break;
                }
                case ProcState.enumTargetFail:
                {
                    tsslState.Text  = " Target Fail !!!";
                    break;
                }
                case ProcState.enumError:
                {
                    tsslState.Text      = " Communication Error !!!";
                    break;
                }
            }

            timer1.Enabled      = true;
        }

	}
}
