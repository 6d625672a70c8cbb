/*
 * Builds and tracks server requests and encrypts or decrypts their payloads. A Request method
 * calls CreateConnectItem, which puts a cServerConnectItem on a reused or new child object and
 * records it with its observer in m_SendItem. The item's Action_Connect coroutine, run through
 * ThreadMgr, stores the callbacks, switches to the Unity thread and then either reserves a request
 * with ConnectMgr or reports an immediate finish. The item's Notify reacts to cConnectionItem
 * events: it builds headers, starts the WWW, keeps session headers and hands the response to
 * Communication. The item then notifies the manager, whose Notify finds the sender in m_SendItem
 * by reference and either queues the result in m_NotifyItem or forwards errors to the original
 * observer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Library.Common;
using System.Security.Cryptography;
using System.IO;
using System.Text;

/// <summary>
/// サーバ通信管理クラス
/// <summary>
public partial class cServerConnectManager : Library.DesignPattern.cSingleton<cServerConnectManager>
{
	// 暗号化に使うビット数.
	static readonly int AES_BIT = 256;
	// 暗号化に使用するKEY.
	static readonly string AES_KEY = "REPLACE_WITH_32_BYTE_AES_KEY____";

	/// <summary>
	/// 通信アイテムを生成
	/// </summary>
	private cServerConnectItem CreateConnectItem(cMonoBehaviourEx obj, cServerConnectManager.eConnectType type)
	{
		// Without m_Setting neither the permission check nor the API lookup can run, so no item is
		// made and every Request method returns silently.
		if (m_Setting == null) {return null;}

		// Both branches of GetConnectItemObject add a fresh cServerConnectItem, so the component
		// looked up next belongs to this request alone.
		GameObject item = this.GetConnectItemObject();
		var item_ins = item.GetComponent<cServerConnectItem>();
		if (item_ins == null) {return null;}

		cSendInfo info = new cSendInfo()
		{
			Type = type,
			Observer = obj,
			Behaviour = item_ins,
		};
		// This entry is how Notify later maps the reporting item back to the caller; it is removed
		// only on ConnectFinished.
		m_SendItem.Add(info);

		return item_ins;
	}
	
	/// <summary>
	/// JSONを使った通信リクエスト
	/// </summary>
	private void RequestConnectJson(cMonoBehaviourEx obj, cServerConnectManager.eConnectType type, string url, string json, bool is_interrupt_connect = false, bool time_out_none = false, float time_out = -1)
	{
		//------------------------------------------------------------
		// 通信アイテムを生成.
		//------------------------------------------------------------
		cServerConnectItem item = this.CreateConnectItem(obj, type);
		if (item == null) {return;}

		byte[] send_data = null;
		if (string.IsNullOrEmpty( json ) == false)
		{
			// Encrypt returns Base64 text, and that text is sent as UTF-8 bytes. A null or empty
			// json sends no body.
			send_data = System.Text.Encoding.UTF8.GetBytes(cServerConnectManager.Encrypt(json));
		}

		float timeout_time =  -1;
		// time_out_none wins and keeps -1. Otherwise -1 means use m_TimeoutTime: with
		// m_TimeoutTime 30, time_out -1 gives 30 and time_out 5 gives 5.
		if (time_out_none == true)
		{
			timeout_time = -1;
		}
		else
		{
			timeout_time = (time_out == -1) ? ( m_TimeoutTime ) : ( time_out );
		}

		// スレッドで通信開始.
		cSystem.ThreadMgr.Play(item.Action_Connect(this, type, send_data, url, new System.Func<LitJson.JsonData, object[]>(CheckServerError), new System.Func<LitJson.JsonData, bool>(CheckMasterUpdate), new System.Func<LitJson.JsonData, bool>(SetServerDate), new System.Func<cServerConnectManager.eConnectType, object[], object[]>(this.ConvertByJson), m_Setting.IsPermissionConnect(type), is_interrupt_connect, json, timeout_time));
	}
	
	/// <summary>
	/// MessagePackを使った通信リクエスト
	/// </summary>
	private void RequestConnectMsgPack<T>(cMonoBehaviourEx obj, cServerConnectManager.eConnectType type, string url, T pack_base, bool is_interrupt_connect = false, float time_out = -1) where T : class
	{
		//------------------------------------------------------------
		// 通信アイテムを生成.
		//------------------------------------------------------------
		cServerConnectItem item = this.CreateConnectItem(obj, type);
		if (item == null) {return;}

		byte[] send_data = null;
		// MsgPack bodies are sent unencrypted and converted with ConvertByMsgPack; a null
		// pack_base sends no body.
		if (pack_base != null)
		{
			MsgPack.ObjectPacker packer = new MsgPack.ObjectPacker();
			send_data = packer.Pack(pack_base);
		}

		// スレッドで通信開始.
		cSystem.ThreadMgr.Play(item.Action_Connect(this, type, send_data, url, new System.Func<LitJson.JsonData, object[]>(CheckServerError), new System.Func<LitJson.JsonData, bool>(CheckMasterUpdate), new System.Func<LitJson.JsonData, bool>(SetServerDate), new System.Func<cServerConnectManager.eConnectType, object[], object[]>(this.ConvertByMsgPack), m_Setting.IsPermissionConnect(type), is_interrupt_connect, null, (time_out == -1) ? ( m_TimeoutTime ) : ( time_out )));
	}
	
	/// <summary>
	/// MessagePackを使った通信リクエスト
	/// </summary>
	private void RequestConnectMsgPack(cMonoBehaviourEx obj, cServerConnectManager.eConnectType type, string url, bool is_interrupt_connect = false, float time_out = -1)
	{
		//------------------------------------------------------------
		// 通信アイテムを生成.
		//------------------------------------------------------------
		cServerConnectItem item = this.CreateConnectItem(obj, type);
		// This overload sends no body at all.
		if (item == null) {return;}

		// スレッドで通信開始.
		cSystem.ThreadMgr.Play(item.Action_Connect(this, type, null, url, new System.Func<LitJson.JsonData, object[]>(CheckServerError), new System.Func<LitJson.JsonData, bool>(CheckMasterUpdate), new System.Func<LitJson.JsonData, bool>(SetServerDate), new System.Func<cServerConnectManager.eConnectType, object[], object[]>(this.ConvertByMsgPack), m_Setting.IsPermissionConnect(type), is_interrupt_connect, null, (time_out == -1) ? ( m_TimeoutTime ) : ( time_out )));
	}
	
	/// <summary>
	/// 最後に行った通信をリトライ
	/// </summary>
	public void RetryLastConnect()
	{
        // The Unity bool conversion is false when the item is null or already destroyed. Notify
        // sets the item to whichever item reported last.
        if (m_LastConnectItem)
        {
            // Nothing happens unless that item saw an error, timeout or server error.
            m_LastConnectItem.RetryConnect();
        }
	}

	/// <summary>
	/// 通信のリクエストをクリア
	/// </summary>
	public void ClearRequest()
	{
		// Only the components are destroyed, and the child objects stay. GetConnectItemObject
		// later reuses them because they no longer carry the component.
		for (int i=base.transform.childCount-1; i>=0; i--)
		{
			Transform child = base.transform.GetChild(i);
			if (child == null) {continue;}

			cServerConnectItem component = child.GetComponent<cServerConnectItem>();
			if (component != null)
			{
				DestroyImmediate(component);
			}
		}
	}

	/// <summary>
	/// ドメインのセット
	/// </summary>
	public void SetDomain(cServerConnectManager.eUrlType type, string url)
	{
		// Slots are indexed by the enum value.
		m_DomainURL[(int)type] = url;

		// IsInitDomain becomes true only once every slot is non-empty. With two slots and only one
		// set, it stays false.
		bool is_init = true;
		foreach (var item in m_DomainURL)
		{
			if ( string.IsNullOrEmpty( item ) == true )
			{
				is_init = false;
				break;
			}
		}


		Debug.Log( "[SetDomain] =" + is_init );
		this.IsInitDomain = is_init;
	}

	/// <summary>
	/// ドメインのゲット
	/// </summary>
	public string GetDomain(cServerConnectManager.eUrlType type)
	{
		return m_DomainURL[(int)type];
	}

	/// <summary>
	/// エラーコード「多重アクセス」を検知したかどうか
	/// </summary>
	public bool IsExceptionErrorCode(int code)
	{
		return (code == m_MultiAccessErrorCode);
	}

	/// <summary>
	/// 指定したAPIの文字列を返す
	/// </summary>
	public string GetAPI(cServerConnectManager.eConnectType type)
	{
		if (m_Setting == null) {return null;}

		return m_Setting.GetAPI(type);
	}

	/// <summary>
	/// 通信アイテムを返します
	/// </summary>
	private GameObject GetConnectItemObject()
	{
		// The first child without an item, such as one emptied by ClearRequest, gets a new
		// component. A new "ConnectItem" child is made only when no such child exists.
		if (base.transform.childCount > 0)
		{
			for (int i=0; i<base.transform.childCount; i++)
			{
				Transform child = base.transform.GetChild(i);
				cServerConnectItem connect_item = child.GetComponent<cServerConnectItem>();
				if (connect_item == null)
				{
					child.gameObject.AddComponent<cServerConnectItem>();
					return child.gameObject;
				}
			}
		}

		GameObject obj = new GameObject("ConnectItem");
		obj.AddComponent<cServerConnectItem>();
		obj.transform.SetParent(this.transform, false);
		return obj;
	}

	/// <summary>
	/// 送信データを暗号化
	/// </summary>
	public static string Encrypt(string data)
	{
		Debug.Log("Encrypt From : " + data);

		// BlockSize 256 makes this Rijndael with 32-byte blocks and a 32-byte IV, so the peer must
		// use the same block size. The key must be exactly 32 bytes once UTF-8 encoded.
		using (RijndaelManaged rijndael = new RijndaelManaged())
		{
			rijndael.Padding = PaddingMode.ANSIX923;
			rijndael.Mode = CipherMode.CBC;
			rijndael.KeySize = AES_BIT;
			rijndael.BlockSize = AES_BIT;
			rijndael.Key = Encoding.UTF8.GetBytes(AES_KEY);
			// A new random IV is made on every call.
			rijndael.GenerateIV();

			ICryptoTransform encryptor = rijndael.CreateEncryptor(rijndael.Key, rijndael.IV);
			using (MemoryStream memory_stream = new MemoryStream())
			{
				using (CryptoStream crypto_stream = new CryptoStream(memory_stream, encryptor, CryptoStreamMode.Write))
				{
					byte[] plain_bytes = Encoding.UTF8.GetBytes(data);

					// 先頭にIVを書き込んでから本文を暗号化.
					crypto_stream.Write(rijndael.IV, 0, AES_BIT / 8);
					// The IV goes through the encryptor, so the first output block is E(IV xor
					// IV). CBC chains each block off the previous ciphertext block, so a reader
					// that takes those first 32 bytes as the IV, as Decrypt does, still recovers
					// the body.
					crypto_stream.Write(plain_bytes, 0, plain_bytes.Length);
					// This applies ANSI X9.23 padding. A 10-byte text becomes a 32-byte IV block
					// plus one 32-byte block, 64 bytes in all, which is 88 Base64 characters.
					crypto_stream.FlushFinalBlock();

					return System.Convert.ToBase64String(memory_stream.ToArray());
				}
			}
		}
	}

	/// <summary>
	/// 受信データ（文字列）を復号化
	/// </summary>
	public string Decrypt(string data)
	{
		// Surrounding quotes are removed so that a response sent as a JSON string literal still
		// decodes.
		string base64 = data.Replace("\"", string.Empty);
		Debug.Log("Decrypt From : " + base64);

		using (RijndaelManaged rijndael = new RijndaelManaged())
		{
			rijndael.Padding = PaddingMode.ANSIX923;
			rijndael.Mode = CipherMode.CBC;
			rijndael.KeySize = AES_BIT;
			rijndael.BlockSize = AES_BIT;
			rijndael.Key = Encoding.UTF8.GetBytes(AES_KEY);

			int iv_size = AES_BIT / 8;
			try
			{
				byte[] cipher_bytes = System.Convert.FromBase64String(base64);
				// The buffer holds everything after the 32-byte IV block. A 64-byte message gives
				// 32 bytes, and padding removed by the decryptor leaves trailing zeros.
				byte[] plain_bytes = new byte[cipher_bytes.Length - iv_size];
				MemoryStream memory_stream = new MemoryStream(cipher_bytes);

				// 先頭からIVを取得.
				byte[] iv = new byte[iv_size];
				// The first raw block is used as the IV, which matches the layout written by
				// Encrypt.
				memory_stream.Read(iv, 0, iv_size);
				rijndael.IV = iv;

				ICryptoTransform decryptor = rijndael.CreateDecryptor(rijndael.Key, rijndael.IV);
				using (CryptoStream crypto_stream = new CryptoStream(memory_stream, decryptor, CryptoStreamMode.Read))
				{
					crypto_stream.Read(plain_bytes, 0, plain_bytes.Length);
					string result = Encoding.UTF8.GetString(plain_bytes);
					// This trims the unused zero tail of the buffer, and would also drop any real
					// trailing NUL characters.
					result = result.TrimEnd('\0');
					Debug.Log("Decrypt To   : " + result);
					return result;
				}
			}
			catch (System.Exception)
			{
				Debug.Log("fail decode : " + data);
				// Any failure gives this fixed JSON with result 0, so later parsing still gets an
				// object. Such failures include bad Base64 or a message shorter than 32 bytes,
				// where the negative buffer size throws.
				return "{\"result\":0,\"message\":\"internal server error\"}";
			}
		}
	}

	/// <summary>
	/// 受信データ（バイト列）を復号化
	/// </summary>
	public byte[] Decrypt(byte[] data)
	{
		// Same steps as the string version, but there is no catch, so failures reach the caller.
		// The result is returned as UTF-8 bytes.
		string text = Encoding.UTF8.GetString(data);
		string base64 = text.Replace("\"", string.Empty);
		Debug.Log("Decrypt(b) From : " + base64);

		using (RijndaelManaged rijndael = new RijndaelManaged())
		{
			rijndael.Padding = PaddingMode.ANSIX923;
			rijndael.Mode = CipherMode.CBC;
			rijndael.KeySize = AES_BIT;
			rijndael.BlockSize = AES_BIT;
			rijndael.Key = Encoding.UTF8.GetBytes(AES_KEY);

			int iv_size = AES_BIT / 8;
			byte[] cipher_bytes = System.Convert.FromBase64String(base64);
			byte[] plain_bytes = new byte[cipher_bytes.Length - iv_size];
			MemoryStream memory_stream = new MemoryStream(cipher_bytes);

			// 先頭からIVを取得.
			byte[] iv = new byte[iv_size];
			memory_stream.Read(iv, 0, iv_size);
			rijndael.IV = iv;

			ICryptoTransform decryptor = rijndael.CreateDecryptor(rijndael.Key, rijndael.IV);
			using (CryptoStream crypto_stream = new CryptoStream(memory_stream, decryptor, CryptoStreamMode.Read))
			{
				crypto_stream.Read(plain_bytes, 0, plain_bytes.Length);
				string result = Encoding.UTF8.GetString(plain_bytes);
				result = result.TrimEnd('\0');
				Debug.Log("Decrypt(b) To   : " + result);
				return Encoding.UTF8.GetBytes(result);
			}
		}
	}

	/// <summary>
	/// オフライン用データを復号化
	/// </summary>
	public static byte[] DecryptOffline(byte[] bytes)
	{
		using (RijndaelManaged rijndael = new RijndaelManaged())
		{
			// This uses PKCS7 and a fixed key and IV from GlobalDefine, with no IV block at the
			// front, so it does not match the Encrypt format.
			rijndael.Padding = PaddingMode.PKCS7;
			rijndael.Mode = CipherMode.CBC;
			rijndael.KeySize = AES_BIT;
			rijndael.BlockSize = AES_BIT;

			byte[] key = Encoding.UTF8.GetBytes(cSystem.GlobalDefine.GetValue("CRYPTOGRAPHY_KEY"));
			byte[] iv = Encoding.UTF8.GetBytes(cSystem.GlobalDefine.GetValue("CRYPTOGRAPHY_IV"));

			using (ICryptoTransform decryptor = rijndael.CreateDecryptor(key, iv))
			{
				// The decrypted output is never longer than the input, so bytes.Length is enough
				// for the buffer.
				byte[] plain_bytes = new byte[bytes.Length];
				using (MemoryStream memory_stream = new MemoryStream(bytes))
				{
					using (CryptoStream crypto_stream = new CryptoStream(memory_stream, decryptor, CryptoStreamMode.Read))
					{
						int total = 0;
						int read;
						// The loop reads until the stream returns 0. The resize then drops the
						// unused tail: 64 input bytes with 5 padding bytes leave 59.
						while ((read = crypto_stream.Read(plain_bytes, total, plain_bytes.Length - total)) > 0)
						{
							total += read;
						}
						System.Array.Resize(ref plain_bytes, total);
						return plain_bytes;
					}
				}
			}
		}
	}

	/// <summary>
	/// 通知（通信アイテムから呼びこまれる処理）
	/// </summary>
	public override bool Notify(cMonoBehaviourEx subject)
	{
		// 通知対象が通信アイテムの時だけ
		if (subject && subject.SubjectData != null && subject is cServerConnectItem)
		{
			// This item becomes the target of RetryLastConnect.
			m_LastConnectItem = subject as cServerConnectItem;

			for (int i=0; i<subject.SubjectData.Count(); i++)
			{
				switch (subject.SubjectData[i].Command)
				{
					// 通信開始.
				case Library.Common.cnxDefine.eSendType.ConnectBegin:
					break;

					// 通信終了.
				case Library.Common.cnxDefine.eSendType.ConnectFinished:
					// Finished results are not sent at once. They are queued in m_NotifyItem with
					// the converted data and the item's IsConnect, and the entry leaves
					// m_SendItem. The loop runs backward so that RemoveAt skips nothing.
					this.ClearObserver();
					for (int j=m_SendItem.Count-1; j>=0; j--)
					{
						cSendInfo info = m_SendItem[j];
						if (info.Behaviour != subject) {continue;}

						// 通知情報に積んで送信情報から外す.
						m_NotifyItem.Add(new cNotifyInfo(info.Observer, subject.SubjectData[i].Command, info.Type, subject.SubjectData[i].Argument[0], info.Behaviour.IsConnect));
						m_SendItem.RemoveAt(j);
					}
					break;

					// 通信エラー.
				case Library.Common.cnxDefine.eSendType.ConnectError:
					// The entry is kept in m_SendItem, so a retry on the same item can still be
					// matched when it later finishes. PauseNetwork stays set until RetryConnect
					// clears it.
					this.ClearObserver();
					for (int j=m_SendItem.Count-1; j>=0; j--)
					{
						cSendInfo info = m_SendItem[j];
						if (info.Behaviour != subject) {continue;}

						this.AttachObserver(info.Observer);
						string message = cSystem.LocalizeMgr.Localize("popup_network_error_body");
						m_pSubjectData.Add(subject.SubjectData[i].Command, new object[]{subject.SubjectData[i].Argument[0], subject.SubjectData[i].Argument[1], message});
						this.SendSubject();
						cSystem.ConnectMgr.PauseNetwork = true;
					}
					break;

					// 通信タイムアウト.
				case Library.Common.cnxDefine.eSendType.ConnectTimeOut:
					this.ClearObserver();
					for (int j=m_SendItem.Count-1; j>=0; j--)
					{
						cSendInfo info = m_SendItem[j];
						if (info.Behaviour != subject) {continue;}

						this.AttachObserver(info.Observer);
						string message = cSystem.LocalizeMgr.Localize("popup_network_timeout_body");
						m_pSubjectData.Add(subject.SubjectData[i].Command, new object[]{subject.SubjectData[i].Argument[0], subject.SubjectData[i].Argument[1], message});
						this.SendSubject();
						cSystem.ConnectMgr.PauseNetwork = true;
					}
					break;

					// サーバーエラー.
				case Library.Common.cnxDefine.eSendType.ServerError:
					// 多重アクセスを検知した場合は再通信を待つ.
					if ((int)subject.SubjectData[i].Argument[4] == m_MultiAccessErrorCode)
					{
						Debug.Log("[WARNING] cServerConnectManager => 多重アクセスを検知した為、「" + m_MultiAccessTimer + "」秒後に再通信を試みます。");
						m_CurMultiAccessTimer = 0.0f;
					}
					else
					{
						this.ClearObserver();
						for (int j=m_SendItem.Count-1; j>=0; j--)
						{
							cSendInfo info = m_SendItem[j];
							if (info.Behaviour != subject) {continue;}

							this.AttachObserver(info.Observer);
							// This forwards elements 0, 1, 3 and 4 of the item's array, which is
							// the type followed by the item's later fields.
							m_pSubjectData.Add(subject.SubjectData[i].Command, new object[]{subject.SubjectData[i].Argument[0], subject.SubjectData[i].Argument[1], subject.SubjectData[i].Argument[3], subject.SubjectData[i].Argument[4]});
							this.SendSubject();
						}
					}
					break;

					// マスターデータ更新・アプリ更新.
				case Library.Common.cnxDefine.eSendType.MasterUpdate:
				// Both update kinds forward only the first two arguments to the observer.
				case Library.Common.cnxDefine.eSendType.AppUpdate:
					this.ClearObserver();
					for (int j=m_SendItem.Count-1; j>=0; j--)
					{
						cSendInfo info = m_SendItem[j];
						if (info.Behaviour != subject) {continue;}

						this.AttachObserver(info.Observer);
						m_pSubjectData.Add(subject.SubjectData[i].Command, new object[]{subject.SubjectData[i].Argument[0], subject.SubjectData[i].Argument[1]});
						this.SendSubject();
					}
					break;
				}
			}
		}

		// The base notification still runs for every subject.
		return base.Notify(subject);
	}

	/// <summary>
	/// 通信アイテム
	/// </summary>
	sealed partial class cServerConnectItem : cMonoBehaviourEx
	{
		/// <summary>
		/// These fields are all filled in by Action_Connect before Connect runs.
		/// </summary>
		string m_Url = string.Empty;
		System.Func<LitJson.JsonData, object[]> m_CheckServerError = null;
		System.Func<LitJson.JsonData, bool> m_CheckMasterUpdate = null;
		System.Func<LitJson.JsonData, bool> m_SetServerDate = null;
		System.Func<cServerConnectManager.eConnectType, object[], object[]> m_Convert = null;
		cServerConnectManager.eConnectType m_Type;
		byte[] m_SendData = null;
		float m_Timeout = -1;

		// 「通信が終了したかどうか」フラグ
		bool m_ConnectionFinished = false;

		// 「通信に失敗したかどうか」フラグ
		bool m_FailedConnect = false;

		/// <summary>
		/// 「オフライン中でも通信を行うかどうか」フラグ
		/// </summary>
		public bool IsConnect
		{
			// Set from m_Setting.IsPermissionConnect(type) by the manager.
			get;
			private set;
		}

		/// <summary>
		/// URLの文字列を返します
		/// </summary>
		public string URL
		{
			get
			{
				return m_Url;
			}
		}

		/// <summary>
		/// 更新
		/// </summary>
		void Update()
		{
			// Destruction happens on the frame after the finish flag is set, once SendSubject has
			// already run.
			if (m_ConnectionFinished == true) 
			{
				cSystem.PrefabFty.Destroy<cServerConnectManager.cServerConnectItem>(this);
			}
		}

		/// <summary>
		/// 失敗した場合に通信をリトライ
		/// </summary>
		public void RetryConnect()
		{
			// m_FailedConnect is set only by the error, timeout and server error cases in Notify.
			// A retry always connects as an interrupt and un-pauses the network.
			if (m_FailedConnect == false) {return;}

			this.Connect(true);
			
			cSystem.ConnectMgr.PauseNetwork = false;
		}

		/// <summary>
		/// 開始
		/// </summary>
		void Connect(bool is_interrupt_connect)
		{
			cConnectionManager.tagConnectConfig connect_config = cConnectionManager.tagConnectConfig.Create();
			connect_config.IsInterruptRequest = is_interrupt_connect;
			connect_config.TimeoutTime = m_Timeout;
			// The request is labeled with the enum name of the connection type.
			connect_config.ConnectInfo = System.Enum.GetName(typeof(cServerConnectManager.eConnectType), m_Type);

			// 通信状態ならリクエストを追加.
			if (this.IsConnect)
			{
				// ConnectMgr drives a cConnectionItem, which calls back into this item's Notify.
				cSystem.ConnectMgr.ReserveRequest(this, connect_config);
			}
			// 通信状態じゃなければ失敗通知を返す.
			else
			{
				// Without permission no traffic happens. The item reports ConnectFinished with
				// m_Convert(type, null), or finishes with no data if no converter was given.
				if (m_Convert != null)
				{
					m_pSubjectData.Add(Library.Common.cnxDefine.eSendType.ConnectFinished, m_Convert(m_Type, null));
				}
				m_ConnectionFinished = true;
				this.SendSubject();
			}
		}

		/// <summary>
		/// 通信処理開始
		/// </summary>
		public IEnumerator Action_Connect(cMonoBehaviourEx observer, cServerConnectManager.eConnectType type, byte[] sendData, string url, System.Func<LitJson.JsonData, object[]> check_server_function, System.Func<LitJson.JsonData, bool> check_master_function, System.Func<LitJson.JsonData, bool> set_server_date_function, System.Func<cServerConnectManager.eConnectType, object[], object[]> convert_function, bool is_connect, bool is_interrupt_connect, string json, float time_out)
		{
			//-----------------------------------------------------------------------------
			// データ設定.
			//-----------------------------------------------------------------------------
			m_Url = url;
			// These are stored before the thread switch because Connect and the later callbacks
			// read them.
			m_CheckServerError = check_server_function;
			m_CheckMasterUpdate = check_master_function;
			m_SetServerDate = set_server_date_function;
			m_Convert = convert_function;
			m_Type = type;
			m_SendData = sendData;
			m_Timeout = time_out;
			this.IsConnect = is_connect;
			//-----------------------------------------------------------------------------

			// 監視項目が存在していれば登録.
			if (observer != null)
			{
				// The observer here is the manager itself, since every Request method passes this.
				this.AttachObserver(observer);
			}

			// ThreadManagerで動いてるので、Unityのスレッドへジャンプ.
			yield return CielaSpike.Ninja.JumpToUnity;
			
			// 通信を開始.
			this.Connect(is_interrupt_connect);

			// Unityスレッドから戻ります.
			yield return CielaSpike.Ninja.JumpBack;
		}

		/// <summary>
		/// 通信取得データを変換するアクション
		/// </summary>
		IEnumerator Action_Convert(cServerConnectManager.eConnectType type, string text, byte[] bytes, AssetBundle assetBundle)
		{
			// もともと、Unityスレッドで動いてるので、処理は継続.
	
			LitJson.JsonData jd = new LitJson.JsonData();
			// arg must come from m_CheckServerError, whose fifth element is read as the break
			// flag.
			object[] arg = null;
			
	 		// 通信中断キャンセルフラグが立っていたら.
	 		bool is_break = false;
			
			// 通常の通信.
			if (string.IsNullOrEmpty(text) == false)
			{
				// An empty text leaves an empty JsonData, which is still passed to the checks.
				jd = LitJson.JsonMapper.ToObject(text);
			}

			// バージョンアップの必要があります.
			if (this.m_CheckMasterUpdate(jd) == true)
			{
				// This leaves before ConnectFinished, so m_ConnectionFinished stays false and
				// Update does not destroy the item.
				yield break;
			}

			// 取得したJSONからエラーコードを取得.
			arg = this.m_CheckServerError(jd);
			// エラーチェック.
			is_break = (bool)arg[4];
			
			// 中断する場合はここで処理終了.
			if (is_break == false)
			{
				// サーバー時間を取得できていれば、サーバー時間をセットする.
				if (jd.IsObject && jd.ContainsKey("result") && jd["result"].IsObject && jd["result"].ContainsKey("server_date"))
				{
	 				// サーバー現在時刻をセット.
					this.m_SetServerDate(jd);
				}
				
				// Resource requests skip the converter and put the AssetBundle in arg[0] in place
				// of the parsed data.
				if (type == cServerConnectManager.eConnectType.RequestGameResource)
				{
					arg = new object[]{assetBundle, arg[1], arg[2], arg[3], arg[4]};
				}
				else
				{
					// LdJsonを変換するコールバックを呼ぶ.
					arg = this.m_Convert(type, arg);
				}
			}
	 
	 		// 通信を終わらせる情報をセット.
			m_pSubjectData.Add(Library.Common.cnxDefine.eSendType.ConnectFinished, arg);
			// Setting this flag hands the component to Update for destruction.
			this.m_ConnectionFinished = true;
			this.SendSubject();
		}

		/// <summary>
		/// 通知（監視対象IBehaviorMediatorから呼びこまれる処理）
		/// </summary>
		public override bool Notify(cMonoBehaviourEx subject)
		{
			// 通知対象が有効な時だけ
			if(subject && subject.SubjectData != null && subject is cConnectionItem)
			{
				int i = 0;
				for (i=0; i<subject.SubjectData.Count(); i++)
				{
					switch (subject.SubjectData[i].Command)
					{
						// URLアクセスチェック.
					case Library.Common.cnxDefine.eSendType.ConnectValidate:
						// ネットワークの接続状態が変.
						if (cSystem.GetInternetRechability() == NetworkReachability.NotReachable &&
							m_Url.IndexOf(cIOManager.GetDirectory(cIOManager.eDirectory.Cache)) == -1  &&
							m_Url.IndexOf(cIOManager.GetDirectory(cIOManager.eDirectory.StreamingAssets)) == -1)
						{
							// Returning false when offline skips base.Notify, unless the URL
							// points into the Cache or StreamingAssets directory.
							return false;
						}
						break;
					
						// 通信開始.
					case Library.Common.cnxDefine.eSendType.ConnectBegin:
						cConnectionItem connectionInstruction = subject as cConnectionItem;

						// The token and session cookie are sent only once they have been captured
						// from an earlier response.
						Dictionary<string, string> header = new Dictionary<string, string>();

						WWWForm form = new WWWForm();
						if (cSystem.ServerMgr.X_JR_TOKEN != null)
						{
							header.Add("X-JR-TOKEN", cSystem.ServerMgr.X_JR_TOKEN);
						}
						if (cSystem.ServerMgr.PHPSESSID != null)
						{
							header.Add("Cookie", "PHPSESSID=" + cSystem.ServerMgr.PHPSESSID);
						}
						foreach (KeyValuePair<string, string> uniqueHeader in form.headers) 
						{
							// Default form headers are copied in last and replace any keys with
							// the same name.
							header[System.Convert.ToString (uniqueHeader.Key)] = System.Convert.ToString (uniqueHeader.Value);
						}

						connectionInstruction.CreateWWW(m_Url, m_SendData, header);

						break;
						
						// 通信終了.
					case Library.Common.cnxDefine.eSendType.ConnectFinished:
						// The response WWW is taken from the first argument.
						WWW www = subject.SubjectData[i].Argument[0] as WWW;
						
						// 別スレッドで変換処理を行う.
						cSystem.ThreadMgr.Play(this.Communication(www.text, m_Type, www.bytes, www.assetBundle));

						// ヘッダー情報からセッション情報を取得.
						foreach (KeyValuePair<string, string> pair in www.responseHeaders)
						{
							// Keys are matched case-sensitively. These updates happen after
							// Communication is queued.
							if (pair.Key.Equals("PHPSESSID"))
							{
								cSystem.ServerMgr.PHPSESSID = pair.Value;
							}
							if (pair.Key.Equals("X-JR-TOKEN"))
							{
								cSystem.ServerMgr.X_JR_TOKEN = pair.Value;
							}
						}
						break;
						
						// 通信エラー.
					case Library.Common.cnxDefine.eSendType.ConnectError:

						// This flag is what allows RetryConnect to run.
						m_FailedConnect = true;
						// 通信終了通知
						m_pSubjectData.Add(Library.Common.cnxDefine.eSendType.ConnectError, new object[]{m_Type, m_Url});
						this.SendSubject();
						break;
						
						// 通信タイムアウト.
					case Library.Common.cnxDefine.eSendType.ConnectTimeOut:

						m_FailedConnect = true;
						// 通信終了通知
						m_pSubjectData.Add(Library.Common.cnxDefine.eSendType.ConnectTimeOut, new object[]{m_Type, m_Url});
						this.SendSubject();
						break;
						
						// サーバーエラー.
					case Library.Common.cnxDefine.eSendType.ServerError:

						m_FailedConnect = true;
						// 通信終了通知
						m_pSubjectData.Add(Library.Common.cnxDefine.eSendType.ServerError, new object[]{m_Type, string.Empty, string.Empty, 0, 0});
						this.SendSubject();
						break;
						
						// マスターデータ更新
					case Library.Common.cnxDefine.eSendType.MasterUpdate:
						// The manager forwards the type and false to the observer.
						m_pSubjectData.Add(Library.Common.cnxDefine.eSendType.MasterUpdate, new object[]{m_Type, false});
						this.SendSubject();
						break;
					}
				}
			}
			
			// The base notification runs unless validation returned early.
			return base.Notify(subject);
		}
	}
	

}
