/*
 * Keeps one TCP connection to a game server, decodes the XOR-masked byte stream into commands, and
 * dispatches each one to a protocol component chosen by the GameObject's name. Each frame, Update
 * drains the socket into a receive buffer, cuts complete packets into a ring of commands and hands
 * them out by method name through SendMessage, then checks the error code and the wait timer. A
 * wait is a single outstanding request: it records the expected main and sub kind and a start
 * second, and shows the connecting UI. It ends when that kind arrives, when it is stopped, or when
 * the timeout raises error 4. Errors from the connect thread, from reads or from timeouts are
 * retried by reconnecting up to three times before a message box appears, and the downloaded
 * server list supplies the addresses those retries rotate through.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;


public class SODSocket : MonoBehaviour
{
    public const string SOD_SOCKET_NAME = "SODSocket";
    public const string MFC_SOCKET_NAME = "MFCSocket";

    private const int WAIT_SERVER_CONN_TIME = 5;
    private const int RESEND_MAX_COUNT      = 3;

    /// <summary>
    /// Used both as the socket's ReceiveBufferSize and as the cap on bytes held in mRecBuffer while
    /// they wait to be decoded.
    /// </summary>
    private const int MAX_REC_BUFFER        = 524288;   // MAX 512Kbyte
    /// <summary>
    /// Slot count of the command ring in mCommands.
    /// </summary>
    private const int MAX_CMDS              = 1024;

    /// <summary>
    /// Every received byte is XORed with this value before any header parsing.
    /// </summary>
    public const byte COMMAND_XOR_BYTE      = 115;

    /// <summary>
    /// Every packet must start with these two bytes; DecodePacket compares them as one ushort.
    /// </summary>
    public const byte COMMAND_HEADER_BYTE1  = 221;
    public const byte COMMAND_HEADER_BYTE2  = 144;
    /// <summary>
    /// Bytes before the payload; a packet's length field counts these bytes too.
    /// </summary>
    public const int HEADER_SIZE = 6;

    // Money event kinds (main 6), answered by NetMsg_006_011 and NetMsg_006_012
    public static class MID
    {
        public const byte EVENT = 6;
    }

    public static class Event
    {
        public const byte SEND_EVT_OPEN_MONEY   = 11;
        public const byte RECV_EVT_GET_REWARD   = 12;
    }

    private bool mNowIsLogin  = false;
    private bool mIsReLogin   = false;
    private bool mIsConnecting = false;
    private int  mConnectError;
    private int  mConnectPort;
    private string mConnectIP;

    private Socket mSocket;
    /// <summary>
    /// Protocol component added in Awake; commands are dispatched to its NetMsg_xxx_yyy methods. It
    /// stays null when the object name matches neither socket name.
    /// </summary>
    private Component  mCommandReceiver = null;
    /// <summary>
    /// Bytes received but not yet cut into commands; a packet always starts at offset 0 because
    /// SocketRead compacts this buffer after each decode.
    /// </summary>
    private PacketData mRecBuffer;
    private TGateHeader mRecHeader;
    /// <summary>
    /// Receive scratch array plus a ring of decoded commands; SocketRead writes at CmdTail,
    /// HandleCommands reads from CmdHead, and equal indices mean the ring is empty.
    /// </summary>
    private TCommands mCommands;
    private byte mSocketID;

    //---------------------------------------------
    private int mServerIPIdx;
    private ushort mServerNO;
    /// <summary>
    /// Maps a server number to its name and address list; LoadGameServerIP rebuilds it.
    /// </summary>
    private Dictionary<ushort, TServerData> mServerDataDic;

    //---------------------------------------------
    private byte mReSendMainKind;
    private byte mReSendSubKind;
    /// <summary>
    /// Main and sub kind whose arrival ends the current wait.
    /// </summary>
    private byte mWaitMainKind;
    private byte mWaitSubKind;
    /// <summary>
    /// Game second, rounded up, at which the current wait began; 0 means no timer is running.
    /// </summary>
    private uint mCountStartSec = 0;

    /// <summary>
    /// Errors counted by HandleError; it is reset only after a fatal error has shown its message
    /// box.
    /// </summary>
    private int mHandleErrorCount;

    /// <summary>
    /// Packet kept for ReSendMsg; while it is non-null, IsWaitServer stays true even with no timer
    /// running.
    /// </summary>
    private PacketData mReSendMsg  = null;
    /// <summary>
    /// LeaveWait calls this instead of returning home, and while it is set the error box offers two
    /// buttons.
    /// </summary>
    private Action     mLeaveWaitFunc = null;

    public bool Connected { get { return mSocket != null ? mSocket.Connected : false; } }
    public bool Connecting { get { return mIsConnecting; } }    

    public bool IsWaitServer
    {
        get
        {
            return (mCountStartSec != 0) || (mReSendMsg != null);
        }
    }
    
    public bool NowIsConnecting
    {
        get
        {
            return MonoSingleton<UI_Connect>.Inst.IsRealShow;
        }
    }

    public bool NowIsLogin
    {
        get
        {
            return mNowIsLogin;
        }
        set
        {
            mNowIsLogin = value;
        }
    }

    public bool IsReLogin
    {
        get
        {
            return mIsReLogin;
        }
        set
        {
            mIsReLogin = value;
        }
    }

    public int ConnectError
    {
        get
        {
            return mConnectError;
        }
        set
        {
            mConnectError = value;
        }
    }

    public ushort ServerNO
    {
        get
        {
            return mServerNO;
        }

        set
        {
            mServerNO = value;
        }
    }

    public string ConnectIp
    {
        get { return mConnectIP; }
    }

    public Socket ConnSocket
    {
        get { return mSocket; }
    }

    public byte SocketID
    {
        get
        {
            return mSocketID;
        }

        set
        {
            mSocketID = value;
        }
    }

    void Awake()
    {
        mRecBuffer = new PacketData();
        mCommands = new TCommands(MAX_REC_BUFFER, MAX_CMDS);

        // The protocol is chosen by the GameObject's name, so the same component serves both
        // servers; any other name leaves the receiver null, and commands are then only logged and
        // dropped.
        if (gameObject.name == SOD_SOCKET_NAME)
        {
            mCommandReceiver = gameObject.AddComponent<SODProtocol>();
        }
        else if (gameObject.name == MFC_SOCKET_NAME)
        {
            mCommandReceiver = gameObject.AddComponent<MFCProtocol>();            
        }

        // Keeps the socket alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

	// Update is called once per frame
	void Update ()
    {
        // Reading and dispatch run only while connected; the error and timeout checks below still
        // run, so a failed connect thread is noticed.
        if (mSocket != null && mSocket.Connected == true)
        {
            // 수신 데이터가 있는지 검사한다.
            SocketRead();

            // 수신 데이터에 한 커맨드씩 처리한다.
            HandleCommands();
        }

        // 연결에 대한 상태체크
        if (HandleError() == true)
            return;

        // 종료 최종 확인 창에서 소켓 확인해야 할 일은 없음.
        if (UISingleton<UI_MsgBox>.ExistAndVisible == true)
            return;

        // 패킷 수신 대기 타임 체크
        if (mCountStartSec != 0 && GFunction.ChkTimeOut(mCountStartSec, WAIT_SERVER_CONN_TIME) == true)
        {
            // ServerTimeOut raises error 4, which HandleError picks up on the next frame.
            ServerTimeOut();
        }
    }

    private bool DecodePacket(ref TNetMsg Cmd)
    {
        int dataByte;

        //--------------------------------------------------
        // Header 패킷 받기
        // byte[0]      : Header1 (221)
        // byte[1]      : Header2 (144)
        // byte[2~3]    : Length  (2)
        // byte[4]      : MainNO  (1)
        // byte[5]      : SubNO   (1)
        // Header packet ==> 6

        if (mRecBuffer.Size < SODSocket.HEADER_SIZE)
            return false;
            
        // Header 분석
        mRecHeader.Header = BitConverter.ToUInt16(mRecBuffer.Data, 0);
        // Both sides go through BitConverter with the same byte order, so this checks bytes 0 and
        // 1 against 221 and 144 on any platform. On a mismatch, all pending bytes are discarded
        // rather than scanned for the next header.
        if (mRecHeader.Header != BitConverter.ToUInt16(new byte[] { SODSocket.COMMAND_HEADER_BYTE1, SODSocket.COMMAND_HEADER_BYTE2 }, 0))
        {
            mRecBuffer.Clear();
            return false;
        }
        // The length includes the header and is read in the platform's byte order; for example, 10
        // gives 4 payload bytes, and any value below 6 gives none.
        mRecHeader.PacketLen = BitConverter.ToUInt16(mRecBuffer.Data, 2);
        mRecHeader.MsgNo = mRecBuffer.Data[4];
        mRecHeader.SubNo = mRecBuffer.Data[5];

        // Data Packet Length 
        dataByte = Math.Max(0, (mRecHeader.PacketLen - SODSocket.HEADER_SIZE));
        // A partial packet leaves the buffer untouched and stops SocketRead's decode loop until
        // more bytes arrive.
        if (mRecBuffer.Size < mRecHeader.PacketLen )
            return false;

        //
        mRecBuffer.GetBytes(SODSocket.HEADER_SIZE);

        //--------------------------------------------------
        // DataPacket 만들기
        if (Cmd.Value == null)
            Cmd.Value = new PacketData();

        // The slot's PacketData is reused across commands, so it is emptied before the payload is
        // copied in.
        Cmd.Value.Clear();

        if (dataByte > 0)
        {
            Cmd.Value.PushBytes(mRecBuffer.GetBytes(dataByte), 0, dataByte);
        }

        Cmd.MsgNo = mRecHeader.MsgNo;
        Cmd.SubNo = mRecHeader.SubNo;

        return true;
    }

    /// <summary>
    /// Pulls whatever the socket has ready into RecPacket, unmasks it, appends it to mRecBuffer and
    /// decodes every whole packet present into the command ring. Any exception sets error 9 for
    /// HandleError.
    /// </summary>
    private void SocketRead()
    {
        int RecBytes = 0;
        int i;

        //--------------------------------------------------
        // 수신 데이터가 있는지 검사
        if (mSocket.Available <= 0)
            return;

        try
        {
            RecBytes = mSocket.Receive(mCommands.RecPacket);
        }
        catch
        {
            ConnectError = 9;
            return;
        }

        // Clamps the count to the scratch array's length before it serves as a loop bound.
        RecBytes = Math.Min(mCommands.RecPacket.Length, RecBytes);

        // 수신 데이터를 모두 수신 버퍼에 저장한다.
        try
        {
            if (RecBytes > 0)
            {
                // XOR 디코딩 처리 부분
                for (i = 0; i < RecBytes; i++)
                {
                    mCommands.RecPacket[i] = (byte)((mCommands.RecPacket[i]) ^ SODSocket.COMMAND_XOR_BYTE);
                }

                if (RecBytes + mRecBuffer.Size > MAX_REC_BUFFER)
                    return;

                // 수신 버퍼에 저장한다.
                mRecBuffer.PushBytes(mCommands.RecPacket, 0, RecBytes);

                // 수신버퍼 -> Command 로 저장한다.
                while (mRecBuffer.Size > 0)
                {
                    // 수신된 데이터를 Command 형식으로 변환한다.
                    // 변환된 Command는 저장된다.
                    if (DecodePacket(ref mCommands.Cmds[mCommands.CmdTail]) == false)
                        return;

                    // Advances the write index, wrapping to slot 0 after the last slot.
                    mCommands.CmdTail++;

                    // 수신완료된 명령 갯수 체크
                    if (mCommands.CmdTail == mCommands.CmdHead)
                    {
                        mCommands.CmdTail = 0;
                        mCommands.CmdHead = 0;
                    }
                    else if (mCommands.CmdTail > mCommands.Cmds.GetUpperBound(0))
                    {
                        mCommands.CmdTail = 0;
                    }

                    // 남은 데이터가 있으면 수신버퍼의 데이터를 앞쪽으로 가져온다.
                    if (mRecBuffer.Index > 0 && mRecBuffer.Index < mRecBuffer.Size)
                        mRecBuffer.MoveDataToHead();
                    else
                        mRecBuffer.Clear();
                }
            }
        }
        catch
        {
            ConnectError = 9;
        }
    }

    /// <summary>
    /// Dispatches queued commands in arrival order. Each command first settles any matching wait,
    /// then goes to the receiver through SendMessage, and its slot is then cleared for reuse.
    /// </summary>
    private void HandleCommands()
    {
        int i;
        int count = 0;

        // 수신 버퍼에 있는 Command 처리
        while (mCommands.CmdHead != mCommands.CmdTail)
        {
            i = mCommands.CmdHead;

            if (mCommandReceiver != null)
            {
                // 보낸 패킷과 매칭되면. 대기를 종료한다.
                EndWaitServer(mCommands.Cmds[i].MsgNo, mCommands.Cmds[i].SubNo);

                // Handlers are looked up by method name, for example main 3, sub 7 calls
                // "NetMsg_003_007" on the protocol component with the data packet.
                mCommandReceiver.SendMessage(string.Format("NetMsg_{0:D3}_{1:D3}", mCommands.Cmds[i].MsgNo, mCommands.Cmds[i].SubNo), mCommands.Cmds[i].Value);
            }

            DLog.Log(null, "HandleCommands()" + mCommands.Cmds[i].MsgNo + "/" + mCommands.Cmds[i].SubNo);

            // 처리한 패킷은 초기화한다.
            mCommands.Cmds[i].MsgNo = 0;
            mCommands.Cmds[i].SubNo = 0;
            mCommands.Cmds[i].Value.Clear();

            mCommands.CmdHead++;

            if (mCommands.CmdHead > mCommands.Cmds.GetUpperBound(0))
                mCommands.CmdHead = 0;

            // 한 프레임에 최대 100개의 패킷까지만 처리한다.
            count++;
            // Returns once more than 100 commands have been handled in this call; the rest stay
            // queued for the next frame.
            if (count > 100)
            {
                return;
            }
        }
    } 

    /// <summary>
    /// Returns true when an error was pending, which makes Update skip its timeout check that
    /// frame. With RESEND_MAX_COUNT at 3, errors one to three each trigger an automatic reconnect.
    /// The fourth closes the socket, lets ReNewGameServerIP advance the address and shows a message
    /// box, and then both the count and the error code return to 0.
    /// </summary>
    private bool HandleError()
    {
        string err = string.Empty;

        if (ConnectError == 0)   // 에러 없슴.
            return false;

        DLog.LogError(null, "Conn-Error : " + ((EConnectError)ConnectError).ToString());

        mHandleErrorCount++;

        if (mHandleErrorCount <= RESEND_MAX_COUNT)
        {
            AutoRconnect();
            return true;
        }

        // 치명적 에러, 소켓 종료
        DisConnect();

        ReNewGameServerIP();

        // 메세지창이 이전 메제지 창이 있는 상태에서 더 위에 그려지는 창이 있으면 에러창을 그리지 않는다.
        if (UISingleton<UI_MsgBox>.ExistAndVisible == false)
        {
            // Codes 1 through 4 also start loading the maintenance message.
            if (ConnectError > 0 && ConnectError <= 4)
            {
                CoroutineManager.StartCoroutineEx(RMSDownLoad.LoadMaintainMsg(), false);
            }

            if (string.IsNullOrEmpty(GData.mMaintainMsg) == false)
            {
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GData.mMaintainMsg, Main.mInst.QuitGame);
            }
            else
            {
                // Looks up a text for each code at 300 plus the code, so error 9 reads string 309;
                // when that text is empty, string 300 is formatted with the number instead.
                err = GFunction.GetCommStr(300 + ConnectError);

                if (err == string.Empty)
                {
                    err = string.Format(GFunction.GetCommStr(300), ConnectError);
                }

                // A pending leave callback gets the two-button box, whose second button runs
                // LeaveWait.
                if (mLeaveWaitFunc != null || (mHandleErrorCount > 4 && GData.mIsLoaded == true))
                {
                    MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(err, 
                                                                true,
                                                                GFunction.GetCommStr(10051),
                                                                GFunction.GetCommStr(50019), 
                                                                Reconnect, LeaveWait, true);
                }
                else
                {
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(err, Reconnect);
                }
            }
        }

        mHandleErrorCount = 0;

        ConnectError = 0;

        return true;
    }

    // "이전 화면으로(Back Btn)" 버튼 클릭
    private void LeaveWait(params int[] praAy)
    {
        // Drops the pending resend and the wait first, so IsWaitServer turns false before the
        // callback or the home navigation runs.
        ClearResendMsg();

        StopWaitServer(true);

        if (mLeaveWaitFunc != null)
        {
            mLeaveWaitFunc();
            mLeaveWaitFunc = null;
            return;
        }

        if (GData.mIsLoaded == false)
            return;

        // 홈 화면으로
        UI_Home.ResetState();

        NGUIUtil.ClearAllUI();

        UI_Login.openHome();
    }

    /// <summary>
    /// Zeroes the wait timer but keeps the connecting UI open during a reconnect.
    /// </summary>
    private void ChkReConnectToDo()
    {
        StopWaitServer(false);
    }

    /// <summary>
    /// Runs on a worker thread started by PolicyConnect. It resolves the host, connects to the
    /// first address with a blocking call, and reports failure only through error 2, which Update
    /// reads on the main thread.
    /// </summary>
    private void ConnectProc()
    {
        IPEndPoint ip = null;

        mIsConnecting = true;

        try
        {
            IPAddress[] address = Dns.GetHostAddresses(mConnectIP);
            ip = new IPEndPoint(address[0], mConnectPort);

            // PolicyConnect has already dropped any old socket, so this normally creates a fresh
            // one.
            if (mSocket == null)
            {
                // Create the TCP Socket
                mSocket = new Socket(ip.AddressFamily, SocketType.Stream, ProtocolType.Tcp);

                // Set ReceiveBufferSize
                mSocket.ReceiveBufferSize = MAX_REC_BUFFER;
            }

            // Connect to gate server
            mSocket.Connect(ip);
        }
        catch
        {
            ConnectError = 2;
        }

        mIsConnecting = false;
    }

    /// <summary>
    /// Button callback for error boxes. Any mConnectIP other than the empty string, null included,
    /// goes through SocketReConnect with the stored address and port; an empty one picks the
    /// default address and port for this object's name.
    /// </summary>
    private void Reconnect(params int[] unUsed)
    {
        if (mConnectIP != string.Empty)
        {
            SocketReConnect();
        }
        else if (gameObject.name == SODSocket.SOD_SOCKET_NAME)
        {
            SocketConnect(GDefine.GAME_SERVER_IP, 5172);            
        }
        else if (gameObject.name == "MFCSocket")
        {
            SocketConnect(GDefine.MFC_SERVER_IP, 5173);
        }
    }

    /// <summary>
    /// Yields once and closes any leftover socket, then connects on a separate thread so the frame
    /// loop does not block; a failed thread start sets error 1.
    /// </summary>
    private IEnumerator PolicyConnect()
    {
        yield return true;

        // 이전 Policy Connect 쿼리 종료
        if (mSocket != null)
            DisConnect();

        Thread thread = null;

        try
        {
            thread = new Thread(ConnectProc);
            thread.Start();
        }
        catch
        {
            ConnectError = 1;
        }
    }

    /// <summary>
    /// Ignored while a connect thread is running. Records the target for later reconnects, clears
    /// the error code and starts a wait for main 1, sub 1, so the connecting UI stays up until that
    /// reply arrives or the timeout sets error 4.
    /// </summary>
    private IEnumerator Connect(string gsIp, int gsPort)
    {
        if (mIsConnecting == true)
            yield break;

        ConnectError = 0;

        mConnectIP      = gsIp;
        mConnectPort    = gsPort;

        // The previous socket is closed before the wait starts, since closing it ends any wait.
        if (mSocket != null)
            DisConnect();

        // 게임서버 연결 상황을 화면에 표시한다.
        StartWaitServer(1, 1);

        yield return PolicyConnect();
    }

    /// <summary>
    /// Zeroes the timer before reconnecting, so the old wait cannot time out during the new
    /// attempt.
    /// </summary>
    private void AutoRconnect()
    {
        mCountStartSec = 0;

        Reconnect();
    }

    /// <summary>
    /// Zeroing the timer makes the timeout fire only once; the error then goes through HandleError.
    /// </summary>
    private void ServerTimeOut()
    {
        mCountStartSec = 0;
        ConnectError = 4;
    }

    /// <summary>
    /// The wait and the resend are matched separately, so a reply can end the timer while a resend
    /// of a different kind stays held.
    /// </summary>
    private void ChkReceive(byte cmdKind1, byte cmdKind2)
    {
        // 대기중인 커맨드를 받으면 대기 종료
        if (mWaitMainKind == cmdKind1 && mWaitSubKind == cmdKind2)
        {
            StopWaitServer(true);
        }

        // 재전송시 받아지면 재전송 요청 삭제
        if (mReSendMainKind == cmdKind1 && mReSendSubKind == cmdKind2)
        {
            ClearResendMsg();
        }
    }

    private void ClearResendMsg()
    {
        if (mReSendMsg != null)
            mReSendMsg.Clear();

        mReSendMsg      = null;
        mReSendMainKind = 0;
        mReSendSubKind  = 0;
    }

    /// <summary>
    /// Runs for every received command before its handler, so a handler that starts a new wait is
    /// not cancelled by the packet that triggered it.
    /// </summary>
    private void EndWaitServer(byte cmdKind1, byte cmdKind2)
    {
        if (IsWaitServer)
            ChkReceive(cmdKind1, cmdKind2);
    }

    // 연결 대기 화면 제거
    private void ConnectingEnd()
    {
        if(MonoSingleton<UI_Connect>.IsExist == true)
            MonoSingleton<UI_Connect>.Inst.CloseUI(this.mSocketID);
    }

    // 연결 대기 화면 표시
    private void ConnectingStart()
    {
        MonoSingleton<UI_Connect>.Inst.OpenUI(this.mSocketID);
    }

    /// <summary>
    /// Polls once per yield until neither a timer nor a resend is pending, then runs the callback;
    /// if the wait never clears, the callback never runs.
    /// </summary>
    private IEnumerator WaitServerResponseFunc(Action onResponse)
    {
        while (IsWaitServer == true)
            yield return true;

        if (onResponse != null)
            onResponse();
    }

    /// <summary>
    /// Moves the game server address to the next entry of the current server's list, wrapping to
    /// the first; with 3 entries and the index at 2, the index becomes 0. Only the SOD socket does
    /// this, and a locally saved address leaves the current one unchanged.
    /// </summary>
    private void ReNewGameServerIP()
    {
        TServerData SvrDat;

        if (mCommandReceiver.GetType() != typeof(SODProtocol))
            return;

        if (mServerDataDic.ContainsKey(mServerNO) == false)
            return;

        // 로컬 정보가 있으면 유지한다.
        if (GPlayerPrefs.GSIp != string.Empty)
            return;

        SvrDat = mServerDataDic[mServerNO];

        if (SvrDat.gsIPList == null)
            return;

        // 다음 접속정보로 변경
        mServerIPIdx++;

        if (mServerIPIdx >= mServerDataDic[mServerNO].gsIPList.Count)
            mServerIPIdx = 0;

        SvrDat = mServerDataDic[mServerNO];

        GDefine.GAME_SERVER_IP = SvrDat.gsIPList[mServerIPIdx];

        DLog.Log(null, "ReNewGameServerIP " + GDefine.GAME_SERVER_IP);
    }

    /// <summary>
    /// Switching servers clears the saved address so ReNewGameServerIP can pick from the list.
    /// Because that method advances the index before reading it, the switch lands on entry 1, or on
    /// entry 0 for a list with one address.
    /// </summary>
    private void ChangeServeNO(ushort serverNO)
    {
        if (serverNO != mServerNO)
        {
            if (mServerDataDic.ContainsKey(serverNO))
            {
                mServerNO = serverNO;

                GPlayerPrefs.GSNo = serverNO;
                GPlayerPrefs.GSIp = string.Empty;

                mServerIPIdx = 0;

                ReNewGameServerIP();                
            }
        }
    }

    #region PublicMethod
    /// <summary>
    /// Every path ends with the socket reference dropped, the connecting and login flags false, and
    /// the wait timer stopped with its UI closed; the resend packet is kept.
    /// </summary>
    public void DisConnect()
    {
        if (mSocket != null)
        {
            try
            {
                if (mSocket.Connected)
                {
                    mSocket.Shutdown(SocketShutdown.Both);
                    mSocket.Disconnect(false);
                    mSocket.Close();
                }
            }
            catch (Exception e)
            {
                DLog.LogError(null, "Error" + e.ToString());

                mSocket = null;

                mIsConnecting   = false;
                mNowIsLogin     = false;

                StopWaitServer();

                return;
            }

            mSocket         = null;     
        }

        mIsConnecting   = false;
        mNowIsLogin     = false; 

        StopWaitServer();
    }

    /// <summary>
    /// Runs Connect as a coroutine; the connection itself completes later on a worker thread.
    /// </summary>
    public void SocketConnect(string gsIp, int gsPort)
    {
        CoroutineManager.StartCoroutineEx(Connect(gsIp, gsPort), false);
    }

    /// <summary>
    /// Flags a relogin even when no address is stored and no connect is started.
    /// </summary>
    public void SocketReConnect(params int[] unUsed)
    {
        ChkReConnectToDo();

        if (mConnectPort != 0 && mConnectIP != string.Empty)
        {
            CoroutineManager.StartCoroutineEx(Connect(mConnectIP, mConnectPort), false);            
        }

        mIsReLogin = true;
    }

    /// <summary>
    /// Only one wait can be active: a call while IsWaitServer is true is ignored and keeps the
    /// earlier kind and start time.
    /// </summary>
    public void StartWaitServer(byte waitMainKind, byte waitSubKind)
    {
        if (IsWaitServer)
            return;

        mWaitMainKind = waitMainKind;
        mWaitSubKind  = waitSubKind;

        mCountStartSec = (uint)Mathf.CeilToInt(GData.mGameSec);

        ConnectingStart();
    }

    /// <summary>
    /// Reads and handles the replies here and now until the waited kind has been handled, so that
    /// the caller goes on with the reply in hand; past WAIT_SERVER_CONN_TIME, Update times it out.
    /// </summary>
    public void WaitServerNow(byte waitMainKind, byte waitSubKind)
    {
        StartWaitServer(waitMainKind, waitSubKind);

        DateTime endTime = DateTime.Now.AddSeconds(WAIT_SERVER_CONN_TIME);

        // Stops when a matching reply zeroes the timer, when the socket drops, or after five
        // seconds of wall clock; handlers run synchronously inside this loop.
        while (mCountStartSec != 0 && Connected && DateTime.Now < endTime)
        {
            SocketRead();
            HandleCommands();
            Thread.Sleep(10);
        }
    }

    /// <summary>
    /// Works like the two-argument form but also keeps sendMsg for ReSendMsg and stores the leave
    /// callback; a null packet starts nothing.
    /// </summary>
    public void StartWaitServer(byte waitMainKind, byte waitSubKind, PacketData sendMsg, Action leaveEvt = null)
    {
        if (IsWaitServer)
            return;

        if (sendMsg == null)
            return;

        mWaitMainKind = waitMainKind;
        mWaitSubKind  = waitSubKind;

        mReSendMsg      = sendMsg;
        mReSendMainKind = waitMainKind;
        mReSendSubKind  = waitSubKind;

        mLeaveWaitFunc = leaveEvt;

        mCountStartSec = (uint)Mathf.CeilToInt(GData.mGameSec);

        ConnectingStart();
    }

    /// <summary>
    /// Passing false keeps the connecting UI visible. The resend packet is not cleared, so
    /// IsWaitServer can stay true.
    /// </summary>
    public void StopWaitServer(bool isEffEnd = true)
    {
        mCountStartSec = 0;

        if (isEffEnd == true)
        {
            ConnectingEnd();
        }
    }

    /// <summary>
    /// Clears the timer and the resend packet but leaves the connecting UI as it is.
    /// </summary>
    public void ForceStopWaitServer()
    {
        mCountStartSec = 0;
        ClearResendMsg();
    }

    /// <summary>
    /// 보낸 패킷 다시보내기
    /// </summary>
    public void ReSendMsg()
    {
        if (mReSendMsg == null)
            return;

        // Sends the held packet again under its stored kinds, then restarts the timer and the UI
        // for the same reply.
        mReSendMsg.SendMsg(mReSendMainKind, mReSendSubKind, false);

        // 대기 정보 설정
        mWaitMainKind = mReSendMainKind;
        mWaitSubKind  = mReSendSubKind;

        mCountStartSec = (uint)Mathf.CeilToInt(GData.mGameSec);
        ConnectingStart();
    }

    // 대기 중인 서버 응답이 끝나면 콜백을 호출한다.
    public void WaitServerResponse(Action onResponse)
    {
        CoroutineManager.StartCoroutineEx(WaitServerResponseFunc(onResponse), false);
    }
    #endregion PublicMethod

    #region SERVERLIST
    /// <summary>
    /// Downloads the server list, rebuilds mServerDataDic and picks the active game server.
    /// DownloadStep is set to SomeError first and becomes SvrListOk only after a successful parse,
    /// so a failed download leaves it at SomeError.
    /// </summary>
    public IEnumerator LoadGameServerIP()
    {
        RMSDownLoad.DownloadStep = EDownLoadStep.SomeError;

        string requestUrl = RMSGlobal.GetDataServerUrl("SERVER_LIST_FILE", 0);

        WWW downloadWWW = new WWW(requestUrl);
        yield return downloadWWW;

        if (mServerDataDic == null)
        {
            mServerDataDic = new Dictionary<ushort, TServerData>();
        }
        else
        {
            mServerDataDic.Clear();
        }

        if (downloadWWW != null && downloadWWW.error == null)
        {
            int gsID = 0;
            int idx = 0;

            // The first character of the text is dropped before parsing.
            StringReader reader = new StringReader(downloadWWW.text.Substring(1));

            string line = string.Empty;
            while (null != (line = reader.ReadLine()))
            {
                // Each line holds a server number, a name, then one or more addresses; lines whose
                // first field is not a number are skipped.
                string[] splitStr = line.Split(RMSGlobal.SPLIT_STR, StringSplitOptions.RemoveEmptyEntries);

                if (splitStr.Length == 0 || int.TryParse(splitStr[0], out gsID) == false)
                    continue;

                // 0번은 MFC 서버 정보
                if (gsID == 0)
                {
                    GDefine.MFC_SERVER_IP = splitStr[2];
                    continue;
                }

                // The first line for a server number wins; later duplicates are ignored.
                if (mServerDataDic.ContainsKey((ushort)gsID))
                    continue;

                TServerData svrData = new TServerData(true);

                svrData.gsName = splitStr[1];

                for (idx = 2; idx < splitStr.Length; idx++)
                    svrData.gsIPList.Add(splitStr[idx]);

                this.mServerDataDic.Add((ushort)gsID, svrData);
            }

            // If the saved number is not listed, the first server the dictionary enumerates
            // becomes the saved one along with its first address. Otherwise a saved address takes
            // precedence over the list entry at mServerIPIdx.
            mServerNO = (ushort)GPlayerPrefs.GSNo;

            if (mServerDataDic.ContainsKey(mServerNO) == false)
            {
                // 선택된 서버가 리스트에 없는 경우 첫번째 서버로 설정
                foreach (ushort firstNO in mServerDataDic.Keys)
                {
                    mServerNO = firstNO;

                    GPlayerPrefs.GSNo = firstNO;

                    TServerData svrData = mServerDataDic[firstNO];

                    GPlayerPrefs.GSIp = svrData.gsIPList[0];

                    mServerIPIdx = 0;
                    break;
                }
            }
            else if (GPlayerPrefs.GSIp != string.Empty)
            {
                GDefine.GAME_SERVER_IP = GPlayerPrefs.GSIp;
            }
            else
            {
                // 선택된 서버가 리스트에 존재하는 경우
                TServerData tempSvr = mServerDataDic[mServerNO];

                // An entry with no addresses leaves GAME_SERVER_IP unchanged.
                if (tempSvr.gsIPList.Count > 0)
                {
                    tempSvr = mServerDataDic[mServerNO];
                    GDefine.GAME_SERVER_IP = tempSvr.gsIPList[mServerIPIdx];
                }
            }

            reader.Close();

            RMSDownLoad.DownloadStep = EDownLoadStep.SvrListOk;
        }

        if (downloadWWW != null)
            downloadWWW.Dispose();
    }

    /// <summary>
    /// gsID is a 1-based position in the saved server's address list, not a server number, so 1
    /// returns the first address. An out-of-range value or an unlisted saved server gives the empty
    /// string.
    /// </summary>
    public string GetServerIP(ushort gsID)
    {
        if (mServerDataDic.ContainsKey((ushort)GPlayerPrefs.GSNo))
        {
            if (gsID > 0 && gsID <= mServerDataDic[(ushort)GPlayerPrefs.GSNo].gsIPList.Count)
            {
                TServerData tempSvr = mServerDataDic[(ushort)GPlayerPrefs.GSNo];

                return tempSvr.gsIPList[gsID - 1];
            }
        }

        return string.Empty;
    }
    #endregion SERVERLIST
}
