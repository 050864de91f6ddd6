/*
 * Static collector that buffers action trace records in memory and writes them to a text file on a
 * background thread. AddAnalysisMsg enqueues under mLock from any thread. SaveAndSendAnalysisMsg
 * does its setup once per process: it picks the server address, sets filePath and builds the
 * device description. It then queues a thread-pool worker that first uploads and deletes any file
 * left from earlier, then waits for a user id and appends queued records every ten seconds.
 * SavaAllAnalysisMsg flushes the queue immediately and depends on filePath having been set by
 * SaveAndSendAnalysisMsg.
 */
using ElnoTor.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using UnityEngine;

namespace ElnoTor.Action
{
public class SArAnalysis
{
	/// <summary>
	/// 行分隔符
	/// </summary>
	private static string lineSeparator = "\\n";
	/// <summary>
	/// 列分隔符
	/// </summary>
	private static string columnSeparator = "\\u0001";
	/// <summary>
	/// 设备信息
	/// </summary>
	private static string deviceInfo = string.Empty;

	/// <summary>
	/// 数据队列
	/// </summary>
	private static Queue analysisQueue = new Queue();

	/// <summary>
	/// 线程锁
	/// </summary>
	private static object mLock = new object();

	/// <summary>
	/// 事件id
	/// </summary>
	private static string eventID;

	/// <summary>
	/// Empty until SaveAndSendAnalysisMsg runs; FileStream rejects an empty path with an exception,
	/// so SavaAllAnalysisMsg fails before that.
	/// </summary>
	private static string filePath = string.Empty;

	/// <summary>
	/// Set once the worker is queued, so later SaveAndSendAnalysisMsg calls do nothing.
	/// </summary>
	private static bool isRun = false;

	public static void AddAnalysisMsg(string content)
	{
		lock (mLock)
		{
			analysisQueue.Enqueue(content);
		}
	}

	public static void SaveAndSendAnalysisMsg()
	{
        if (!isRun)
        {
            try
            {
                // Server address comes from the Resources text asset "Server", else the
                // framework's api server setting.
                SArGeneralTool.analysisServerAddr = Resources.Load<TextAsset>("Server").text;
            }
            catch
            {
                SArGeneralTool.analysisServerAddr = SArGeneralTool.webServerAddr;
            }
            // FileMode.Append creates the file but not missing folders, so this directory must
            // exist.
            filePath = Application.persistentDataPath + "/" + SArFramework.PackagePath + "/analysis.txt";
            getParam();
            ThreadPool.QueueUserWorkItem(saveAndSendMsg);
            isRun = true;
        }
	}

    /// <summary>
    /// 保存所有的轨迹
    /// </summary>
    public static void SavaAllAnalysisMsg()
    {
        getParam();
        // SavaAnalysisMsg takes mLock again inside; lock is re-entrant on the same thread, so this
        // does not deadlock.
        lock (mLock)
        {
            using (FileStream fs = new FileStream(filePath, FileMode.Append))
            using (StreamWriter sw = new StreamWriter(fs))
            {
                SavaAnalysisMsg(sw);
            }
        }
    }

    private static void saveAndSendMsg(object o)
    {
		try
		{
			// 上传失败的日志
			if (File.Exists(filePath))
			{
				string data = File.ReadAllText(filePath);

				// Skips the upload for an empty file or one holding only a line break.
				if(!string.IsNullOrEmpty(data)&&!data.Equals("\r\n"))
                {
                    string url = SArGeneralTool.analysisServerAddr + "footprint_add.do";
                    string values = "\"content\":\"" + data + "\", \"deviceInfo\":\"" + deviceInfo + "\"";
                    // The file text goes into the body as is; CRLF pairs and then lone LFs are
                    // removed so the body is a single line.
                    values = values.Replace("\r\n", string.Empty);
                    values = values.Replace("\n", string.Empty);
                    string returnData = SArGeneralTool.requestServer(url, null, values, "POST", 30000);
                    SArLog.Log?.Invoke("anasys: " + returnData);
                    if (returnData != null)
                    {
                        SArLog.Log?.Invoke("requestServer:" + returnData);
                        SArJson.IJsonNode root = SArJson.Parse(returnData);
                        // Only sts 0 deletes the file; otherwise it stays and is sent again the
                        // next time a worker starts.
                        if (root.GetDictItem("sts").AsInt() == 0)
                        {
                            File.Delete(filePath);
                        }
                    }
                }
			}

			// Records keep queuing but nothing is written until a non-blank UserId exists, since
			// each written row includes it.
			while (true)
			{
				if (SArFramework.UserId != null && SArFramework.UserId.Trim().Length > 0)
				{
					break;
				}

				System.Threading.Thread.Sleep(10 * 1000);
			}

			// This loop never exits normally; any exception, here or above, lands in the catch and
			// ends the worker for good, while isRun stays true.
			while (true)
			{
				System.Threading.Thread.Sleep(10 * 1000);

				lock (mLock)
				{
					using (FileStream fs = new FileStream(filePath, FileMode.Append))
					using (StreamWriter sw = new StreamWriter(fs))
					{
						SavaAnalysisMsg(sw);
					}
				}
            }
		}
		catch (Exception ex)
		{
			SArLog.Log?.Invoke("Send AnalysisMsg err " + ex.Message);
		}
    }

	private static void SavaAnalysisMsg(StreamWriter sw)
	{
		if (analysisQueue.Count > 0)
		{
			lock (mLock)
			{
				string waitWriteData = string.Empty;

				// Holding mLock here makes AddAnalysisMsg callers wait until this batch is
				// written, so the batch is exactly what was queued.
				int length = analysisQueue.Count;
				for (int i = 0; i < length; ++i)
				{
					// Only the first two '/' pieces are used, e.g. "T/A" gives time T and payload
					// A; a record with no '/' makes data[1] throw outside the write try.
					string[] data = analysisQueue.Dequeue().ToString().Split('/');
					// Row columns: time, three empty, user id, event id, payload, two empty, then
					// lineSeparator; WriteLine adds a real line break after the whole batch.
					waitWriteData += data[0] + columnSeparator + columnSeparator + columnSeparator + columnSeparator/*用户名*/ + SArFramework.UserId + columnSeparator + eventID /*事件代号*/+ columnSeparator + data[1] + /*参数*/ columnSeparator + columnSeparator + columnSeparator + lineSeparator;
				}

				try
				{
					sw.WriteLine(waitWriteData);
					sw.Flush();
				}
				catch (Exception ex)
				{
					SArLog.Log?.Invoke("Write AnalysisMsg err " + ex.Message + "");
				}
			}
		}
	}

	private static string getIP()
	{
        try
        {
            string ip = string.Empty;
            NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface adapter in adapters)
            {
                if (adapter.Supports(NetworkInterfaceComponent.IPv4))
                {

                    UnicastIPAddressInformationCollection UnicastIPAddressInformationCollection = adapter.GetIPProperties().UnicastAddresses;
                    if (UnicastIPAddressInformationCollection.Count > 0)
                    {
                        foreach (UnicastIPAddressInformation UnicastIPAddressInformation in UnicastIPAddressInformationCollection)
                        {
                            if (UnicastIPAddressInformation.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                            {
                                return UnicastIPAddressInformation.Address.ToString() + string.Empty;
                            }
                        }
                    }
                }
            }
            return "127.0.0.1";
        }
        catch
        {
            return "127.0.0.1";
        }
	}

	private static void getParam()
	{
		string deviceModelID = SystemInfo.deviceUniqueIdentifier;//设备型号ID

		string deviceModel = SystemInfo.deviceModel; //设备型号

		string deviceVersion = string.Empty;//设备系统版本

		string deviceSys = SystemInfo.operatingSystem;
		// Keeps at most 16 characters: a 20-character operating system string keeps its first 16.
		if (deviceSys.Length <= 16)
		{
			deviceVersion = deviceSys;
		}
		else
		{
			deviceVersion = deviceSys.Substring(0, 16);
		}
		
		string deviceVisitStatus = "0"; //设备是否已访问

		string deviceCpu = SystemInfo.processorType;//设备CPU

		string deviceCpuFrequency = "0"; //设备CPU频率
		string deviceChannel = "应用宝";  //设备渠道

		string clientVer = 1.ToString();//客户端版本
		
		string userLanguage = Application.systemLanguage.ToString();//设备系统语言

		// Takes the last address the host resolves to, falling back to getIP when none resolves.
		string deviceIP;//设备本机IP地址
		try
		{
			string hostName = Dns.GetHostName();//本机名
			IPHostEntry localhost = Dns.GetHostEntry(hostName);
			IPAddress[] addr = localhost.AddressList;
			deviceIP = addr.Length > 0 ? addr[addr.Length - 1].ToString() : getIP();
		}
		catch
		{
			deviceIP = getIP();
		}

		deviceInfo = deviceModelID + columnSeparator
			+ deviceModel + columnSeparator
			+ deviceVersion + columnSeparator
			+ deviceVisitStatus + columnSeparator
			+ deviceCpu + columnSeparator
			+ deviceCpuFrequency + columnSeparator
			+ deviceIP + columnSeparator
			+ userLanguage + columnSeparator
			+ deviceChannel + columnSeparator
			+ clientVer;

		eventID = "20000";
	}

}
}
