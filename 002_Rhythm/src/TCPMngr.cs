/*
 * Moves one byte stream over TCP, either as a server that accepts connections and appends every
 * received chunk to one shared 16 MiB buffer until the peer closes, or as a client that connects
 * and sends a byte array in chunks of at most 128 bytes. The async callbacks chain themselves:
 * each accept starts the next accept, each receive starts the next receive, and each finished send
 * starts the next chunk. Every step reports through StateHandler, which keeps the latest STATE for
 * polling through GetState and logs it. The server side trims its buffer to the exact received
 * length on a zero-byte read, so GetReceiveStream holds just the received data once the state is
 * DataFinish. StartClient has to run before Send.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

public class TCPMngr
{
	#region.TCP

	/// <summary>
	/// Steps reported to StateHandler; only the most recent one is kept and returned by GetState.
	/// </summary>
	public enum STATE
	{
		StartServer,
		StartClient,
		DataSend,
		DataReceive,
		DataFinish,
		Disconnect,
		Error,
	}

	/// <summary>
	/// Context handed to each async call; on receive, buffer holds one read chunk, while on the
	/// send path buffer holds the whole stream, bufferSize counts the bytes already sent and
	/// sendSize is the length of the next chunk.
	/// </summary>
	private class StateObject
	{
		private const int RECEIVE_BUFFER_SIZE = FILE_BUFF_SIZE;
		public Socket workSocket;
		public int bufferSize;
		public byte[] buffer;

		public int sendSize = 128;
		public StateObject()
		{
			bufferSize = RECEIVE_BUFFER_SIZE;
			buffer = new byte[bufferSize];
		}
	}

	public class SEND_DATA
	{
		public byte[] bytes;
		public int size;

		public SEND_DATA()
		{
		}
	}

	/// <summary>
	/// 16 * 1024 * 1024 = 16,777,216 bytes; both the total receive capacity and the size of each
	/// connection's per-read buffer.
	/// </summary>
	public const int FILE_BUFF_SIZE = 1024*1024*16;//16Mbyte

	// 自身のIPAddressを取得
	private IPAddress m_ipAddress;

	// 使用するポート番号for server
	private int m_port;
	private Socket m_listener;

	//送信データ
	private StateObject m_sendObject;
	//受信データ
	public byte[] m_receiveBuffer;
	/// <summary>
	/// Next write position in m_receiveBuffer, shared by every accepted connection, so data from
	/// several clients is appended into the same buffer.
	/// </summary>
	public int m_receiveIdx;

	// 接続回数を記録
	private List<StateObject> m_activeConnecterList = new List<StateObject>();

	//スレッドの状態
	Action<STATE> m_stateHandler;
	/// <summary>
	/// Written from socket callbacks and read by GetState.
	/// </summary>
	STATE m_state;

	public TCPMngr()
	{
		m_stateHandler = StateHandler;
		m_receiveBuffer = new byte[FILE_BUFF_SIZE];
		m_receiveIdx = 0;
	}

	private void StateHandler(STATE state_)
	{
		switch (state_)
		{
			case STATE.StartServer:
				m_state = STATE.StartServer; break;
			case STATE.StartClient:
				m_state = STATE.StartClient; break;
			case STATE.DataSend:
				m_state = STATE.DataSend; break;
			case STATE.DataReceive:
				m_state = STATE.DataReceive; break;
			case STATE.DataFinish:
				m_state = STATE.DataFinish; break;
			case STATE.Disconnect:
				m_state = STATE.Disconnect; break;
			case STATE.Error:
				m_state = STATE.Error; break;
			default:
				break;
		}
		// Logged after the switch, so every call logs the state that is now current.
		Singleton<LogCatcher>.GetInstance().Log("State : " + m_state);
	}

	//接続状態を取得
	public STATE GetState()
	{
		return m_state;
	}

	//ストリームを取得
	public byte[] GetReceiveStream()
	{
		return m_receiveBuffer;
	}

	//送信状態を取得
	public float GetSendProgress(ref int now_, ref int max_)
	{
		// now_ is the count of bytes sent so far and max_ the stream length; e.g. 256 of 1000
		// bytes gives 0.256.
		now_ = m_sendObject.bufferSize;
		max_ = m_sendObject.buffer.Length;
		return (float)now_ / max_;
	}

	//サーバ設定
	public void StartServer(int port_, int connectNum_)
	{
		// 自身のIPAddressを取得
		m_ipAddress = IPAddress.Parse(Network.player.ipAddress);

		// 接続してくるクライアントのポート番号
		m_port = port_;

		// Listen するアドレス設定
		IPEndPoint localEP = new IPEndPoint(m_ipAddress, m_port);

		// socket 生成
		m_listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

		// Listener ソケットの設定
		try
		{
			//ローカルエンドポイントとソケットを関連づける
			m_listener.Bind(localEP);
			//connectNumが0の場合ソケットを接続しているわけではなく，ただ然るべき値がセットされるだけ
			m_listener.Listen(connectNum_);
			// The listener itself is passed as the async state so the callback can call EndAccept
			// on it.
			m_listener.BeginAccept(AcceptASyncCallback, m_listener);
		}
		catch (Exception e)
		{
			m_stateHandler(STATE.Error);
			Singleton<LogCatcher>.GetInstance().Log(e.ToString());
		}
	}

	//サーバー。クライアントが接続要求をしたときに呼ばれる。
	private void AcceptASyncCallback(IAsyncResult result_)
	{
		// Each accepted connection reports StartServer again.
		m_stateHandler(STATE.StartServer);

		//ソケットを渡す
		Socket sk = (Socket)result_.AsyncState;

		Socket workSk = sk.EndAccept(result_);

		var stateObject = new StateObject();
		stateObject.workSocket = workSk;

		// Each read can fill the connection's own 16 MiB buffer; the chunk is copied into the
		// shared buffer in the callback.
		workSk.BeginReceive(stateObject.buffer, 0, stateObject.bufferSize, 0,
			new AsyncCallback(ReceiveASyncCallback), stateObject);

		m_activeConnecterList.Add(stateObject);

		// Accepting again keeps the server open for further clients.
		sk.BeginAccept(new AsyncCallback(AcceptASyncCallback), sk);
	}

	//サーバー。Clientからのデータを受信したときに実行
	private void ReceiveASyncCallback(IAsyncResult result_)
	{
		var state = (StateObject)result_.AsyncState;

		var workSoc = state.workSocket;
		var receiveSize = workSoc.EndReceive(result_);

		Singleton<LogCatcher>.GetInstance().Log("data received : " + receiveSize + " byte.");

		if (receiveSize > 0)
		{
			// A chunk that would not fit ends the connection; e.g. with the index at 16,777,000
			// only 216 bytes are free, so a 300-byte chunk sets Error and closes the socket,
			// keeping the data already stored.
			if (receiveSize > m_receiveBuffer.Length - m_receiveIdx)
			{
				m_stateHandler(STATE.Error);
				Singleton<LogCatcher>.GetInstance().Log("received data exceeds buffer size : " + m_receiveBuffer.Length + " byte.");
				workSoc.Close();
				return;
			}

			m_stateHandler(STATE.DataReceive);

			Array.Copy(state.buffer, 0, m_receiveBuffer, m_receiveIdx, receiveSize);
			m_receiveIdx += receiveSize;

			//引き続きデータを待つ
			workSoc.BeginReceive(
				state.buffer,
				0,
				state.bufferSize,
				0,
				new AsyncCallback(ReceiveASyncCallback),
				state
				);
		}
		else
		{
			// A zero-byte read means the peer stopped sending; the buffer is replaced by one of
			// exactly m_receiveIdx bytes, which leaves no free space, so any later chunk trips the
			// size check above.
			Singleton<LogCatcher>.GetInstance().Log("receive finished. file size = " + m_receiveIdx);
			var receiveBytes = new byte[m_receiveIdx];
			Array.Copy(m_receiveBuffer, 0, receiveBytes, 0, m_receiveIdx);
			m_receiveBuffer = receiveBytes;
			m_stateHandler(STATE.DataFinish);
		}
	}
	//クライアント実行
	public void StartClient(IPAddress ipAddress_, int port_)
	{
		m_ipAddress = ipAddress_;
		m_port = port_;
		// The buffer allocated here is set to null below; a null buffer tells Send that no
		// transfer is in progress.
		m_sendObject = new StateObject();

		// ソケットの作成
		m_sendObject.workSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
		m_sendObject.workSocket.NoDelay = true;
		// Connect blocks and has no catch here, so a failed connection throws to the caller.
		m_sendObject.workSocket.Connect(m_ipAddress, m_port);
		m_sendObject.buffer = null;

		m_stateHandler(STATE.StartClient);
	}

	public void Send(byte[] stream_)
	{
		// Before StartClient nothing is sent.
		if (m_sendObject == null)
		{
			return;
		}
		// Only a new transfer takes stream_: the sent counter is reset and the chunk size is
		// min(128, length); calls from SendASyncCallback pass the same array and fall through.
		if (m_sendObject.buffer == null)
		{
			m_sendObject.buffer = stream_;
			m_sendObject.bufferSize = 0;
			m_sendObject.sendSize = Math.Min(128, stream_.Length);
		}

		// Sends sendSize bytes starting after those already sent.
		m_sendObject.workSocket.BeginSend(m_sendObject.buffer, m_sendObject.bufferSize, m_sendObject.sendSize, 0,
			new AsyncCallback(SendASyncCallback), m_sendObject);
	}

	//クライアント。サーバに送信したデータを実行
	//送信する時はbyteにする
	//curSendSize : 今回でどれぐらい送信したか
	//sendSize : 今回どれだけ送信するか
	private void SendASyncCallback(IAsyncResult result_)
	{
		try
		{
			var state = (StateObject)result_.AsyncState;
			//現在送信したデータ
			var curSendSize = state.workSocket.EndSend(result_);

			Singleton<LogCatcher>.GetInstance().Log("data sended : " + curSendSize + " byte.");

			// EndSend reports the bytes actually sent, so the next chunk starts right after them.
			state.bufferSize += curSendSize;

			if (state.bufferSize < m_sendObject.buffer.Length)
			{
				m_stateHandler(STATE.DataSend);
				// The last chunk is shortened to what remains; e.g. for 1000 bytes with 896 sent,
				// 104 remain, fewer than 128, so sendSize becomes 104.
				if ((state.buffer.Length - state.bufferSize) >= state.sendSize)
				{
					Send(state.buffer);
				}
				else
				{
					state.sendSize = state.buffer.Length - state.bufferSize;
					Send(state.buffer);
				}
			}
			else
			{
				// The whole stream has gone out: the buffer is cleared and the socket shut down
				// and closed, so another transfer needs a new StartClient.
				m_stateHandler(STATE.DataFinish);
				Singleton<LogCatcher>.GetInstance().Log("send finished. size = " + m_sendObject.buffer.Length);
				m_sendObject.buffer = null;
				m_sendObject.workSocket.Shutdown(SocketShutdown.Both);
				m_sendObject.workSocket.Close();
			}
		}
		catch (Exception e)
		{
			// Any exception in the send chain sets Error and stops sending.
			m_stateHandler(STATE.Error);
			Singleton<LogCatcher>.GetInstance().Log(e.ToString());
		}
	}

	#endregion
}
