/*
 * Gathers device facts once, at construction: the persisted device id, screen size, platform, OS
 * version, model and a local IP address. It then serves them through read-only properties. A
 * lookup that throws leaves its default in place, such as zero screen sizes or an empty IP.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Xamarin.Forms;
using Customer.Interfaces;
using Plugin.DeviceInfo;

namespace Customer.Managers
{
	public class DeviceManager : IDeviceManager
	{
		private IPersistenceManager _persistenceManager { get; set; }
		//always keep this updated
		private string _currentAppVer = "6.9.0";
		public string AppVer
		{
			get { return _currentAppVer; }
		}

		private int _screenWidth = 0;
		public int ScreenWidth
		{
			get { return _screenWidth; }
		}
		private int _screenHeight = 0;
		public int ScreenHeight
		{
			get { return _screenHeight; }
		}

		public int DeviceTimeZone
		{
			// Minutes to add to local time to reach UTC: at UTC+2, UtcNow minus Now is -2 h,
			// giving -120. Rounding absorbs the ticks that pass between the two clock reads.
			get { return (int)Math.Round((DateTime.UtcNow - DateTime.Now).TotalMinutes); }
		}

		private string _deviceIp = "";
		public string DeviceIpAddress
		{
			get { return _deviceIp; }
		}

		public bool IsIPhone { get; private set; }
		public bool IsIPhoneWithNotch { get; private set; }

		private string _deviceId = "unknown_id";
		public string DeviceId
		{
			get { return _deviceId; }
		}

		private string _osVer = "";
		public string OSVer
		{
			get { return _osVer; }
		}
		private string _phoneModel = "";
		public string PhoneModel
		{
			get { return _phoneModel; }
		}

		public DeviceManager()
		{
			_persistenceManager = DependencyService.Get<IPersistenceManager>();
			_deviceId = _persistenceManager.DeviceID();
			LoadResolution();
			ReadPlatform();
		}

		private void LoadResolution()
		{
			try
			{
				// The display's width and height are cast to int, which drops any fractional part.
				_screenWidth = (int)Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Width;
				_screenHeight = (int)Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Height;
			}
			catch (Exception)
			{
				Console.WriteLine("Exception retrieving screen resolution");
			}
		}

		private void ReadPlatform()
		{
			IsIPhone = Device.RuntimePlatform == Device.iOS;
			_osVer = CrossDeviceInfo.Current.Version;
			// Joins manufacturer and model with an underscore: Acme and X1 give Acme_X1.
			_phoneModel = CrossDeviceInfo.Current.Manufacturer + "_" + CrossDeviceInfo.Current.Model;
			try
			{
				// The first IPv4 address wins; if there is none, the first address of any family
				// is taken.
				foreach (IPAddress ipAddress in Dns.GetHostAddresses(Dns.GetHostName()))
				{
					if (ipAddress.AddressFamily == AddressFamily.InterNetwork)
					{
						_deviceIp = ipAddress.ToString();
						break;
					}
				}
				if (string.IsNullOrEmpty(_deviceIp))
				{
					_deviceIp = Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault().ToString();
				}
			}
			catch { }
		}

		public void Init()
		{

		}
	}
}
