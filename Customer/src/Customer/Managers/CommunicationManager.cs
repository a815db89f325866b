/*
 * Sends the customer app's requests to the dispatch server as JSON POSTs and turns every reply
 * into a plain result, so callers never have to catch exceptions. Each public method builds a
 * request object, or a path carrying coordinates. It posts that through
 * WebCallUtils.SendPostApplicationJSONAsync to a route under ServerSettings.DispatchServerUrl,
 * with a timeout for that call, and then deserializes the reply. A null reply or a failed parse
 * ends in a fixed fallback value. Many methods also reject a reply whose StatusCode is not 0 or
 * that fails IsValid(). Device, customer and notification details come from services resolved once
 * in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;
using Customer.Interfaces;
using Xamarin.Forms;
using Customer.Model;
using Newtonsoft.Json;
using Customer.Helpers;
using System.Timers;
using Customer.Model.ExchangedMessages;

namespace Customer.Managers
{
    public class CommunicationManager : ICommunicationManager
    {
		/// <summary>
		/// Read through the property on every call, so a change to ServerSettings.DispatchServerUrl
		/// applies to the next request without recreating this manager.
		/// </summary>
		private string SERVER_URL => ServerSettings.DispatchServerUrl;

		//Communication Methods
		private string METHOD_SEARCHTAXI = "soc-customer/v1/neworder";
		private string METHOD_ACCEPTTAXI = "soc-customer/v1/acceptorder";
		private string METHOD_REJECTTAXI = "soc-customer/v1/rejectorder";
		private string METHOD_RESUMEORDER = "soc-customer/v1/resumeorder";
		/// <summary>
		/// Posted with no body; the longitude and then the latitude are appended to this route as
		/// path segments.
		/// </summary>
		private string METHOD_NOTIFICATION = "soc-customer/v1/notification";
		private string METHOD_CANCELORDER = "soc-customer/v1/cancelorder";
		private string METHOD_CARSINRANGE = "soc-driver/v1/carsinrange";
		private string METHOD_CARSONLINE = "soc-driver/v1/carscount";
		private string METHOD_RATETRIP = "soc-rating/v1/ratetrip";
		private string METHOD_FEEDBACK = "soc-rating/v1/feedback";
		private string METHOD_SENDMESSAGETOCAR = "soc-inorder/v1/messagetocar";
		/// <summary>
		/// Only evaluatepath takes a JSON body. The other geocoding routes below carry longitude
		/// and latitude as path segments, and locationsbyaddress adds the street text as a third
		/// segment.
		/// </summary>
		private string METHOD_EVALUATEPATH = "soc-geocoding/v1/evaluatepathtolocation";
		private string METHOD_LOCATIONSBYADDRESS = "soc-geocoding/v1/locationsbyaddress";
		private string METHOD_ADDRESSBYLOCATION = "soc-geocoding/v1/addressbylocation";
		private string METHOD_NATIONALLOCATION = "soc-geocoding/v1/nationallocation";

		//Timeouts
		private const int TIMEOUT_SEARCHTAXI_MS = 60000;
		/// <summary>
		/// Only SearchTaxi uses the 60 s limit; every other call, whatever its name, reuses one of
		/// these 10 s values.
		/// </summary>
		private const int TIMEOUT_ACCEPTTAXI_MS = 10000;
		private const int TIMEOUT_REJECTTAXI_MS = 10000;
		private const int TIMEOUT_RESUMEORDER_MS = 10000;

		/// <summary>
		/// Holds the last answer from IsNationalLocation. It stays false until that method first
		/// runs, and is set to true whenever a lookup fails.
		/// </summary>
		public bool IsLocationNational { get; private set; }
		private ICustomerDetailsManager _customerDetailsManager { get; set; }
		private IDeviceManager _deviceManager { get; set; }
		public IDataCommunicationChatProtocol CommunicationChatProtocol { get; set; }
		private INotificationManager _notificationManager { get; set; }

		/// <summary>
		/// Each service is resolved from DependencyService once, so all three must be registered
		/// before this manager is built.
		/// </summary>
		public CommunicationManager()
		{
			_customerDetailsManager = DependencyService.Get<ICustomerDetailsManager>();
			_notificationManager = DependencyService.Get<INotificationManager>();
			//Initialize the Device manager here to obtain the DeviceIp address for further usage.. this way will make the further calls faster as the device ip is a 8 seconds operation to evaluate.
			_deviceManager = DependencyService.Get<IDeviceManager>();
		}

		/// <summary>
		/// Posts a new order carrying device, customer and push details, and returns the server's
		/// reply paired with taskID. The taskID comes back unchanged on every path, including
		/// failures. The reply part is null when the call yields nothing, the JSON fails to parse,
		/// or IsValid() rejects it.
		/// </summary>
		public async Task<(NewOrderResponse, string)> SearchTaxi(MyAddress pickupAddress, string destination, string serviceType, string taskID)
		{
			NewOrderRequest request = new NewOrderRequest()
			{
				DeviceId = _deviceManager.DeviceId,
				AppVer = _deviceManager.AppVer,
				PickupAddress = pickupAddress,
				Service = new RequestedService()
				{
					Destination = destination,
					ServiceType = serviceType
				},
				OrderTime = DateTime.Now,
				Customer = _customerDetailsManager.CurrentCustomer,
				CanPayByCard = false,
				DevicePlatform = DeviceUtils.PlatformName,
				DeviceNotificationId = _notificationManager.PushNotificationId
			};
			// Token must be set before serialization, because the JSON is built from the request
			// as it stands at that moment.
			ComputeTokenForOrderRequest(request);
			string jsonToSend = JsonConvert.SerializeObject(request);

			string responseString = await WebCallUtils.SendPostApplicationJSONAsync(SERVER_URL, METHOD_SEARCHTAXI, jsonToSend, null, TIMEOUT_SEARCHTAXI_MS);
			if (responseString == null)
			{
				return (null, taskID);
			}
			try
			{
				var response = JsonConvert.DeserializeObject<NewOrderResponse>(responseString);
				if (response != null && response.IsValid())
				{
					return (response, taskID);
				}
			}
			catch (Exception) {; }
			return (null, taskID);
		}

		/// <summary>
		/// Sets Token to a fixed string; no field of the request feeds into it.
		/// </summary>
		private void ComputeTokenForOrderRequest(NewOrderRequest request)
		{
			string token = "token";
			request.Token = token;
		}

		/// <summary>
		/// Confirms the chosen car for an order. On StatusCode 0 it returns DataConnector.Host,
		/// otherwise an empty string, so a timeout, a bad reply and a refusal all look the same to
		/// the caller.
		/// </summary>
		public async Task<string> AcceptTaxi(string orderIdentifier, string carIdentifier)
		{
			var request = new AcceptRequest
			{
				DeviceId = _deviceManager.DeviceId,
				OrderIdentifier = orderIdentifier,
				SelectedCarIdentifier = carIdentifier
			};
			string jsonToSend = JsonConvert.SerializeObject(request);

			string responseString = await WebCallUtils.SendPostApplicationJSONAsync(SERVER_URL, METHOD_ACCEPTTAXI, jsonToSend, null, TIMEOUT_ACCEPTTAXI_MS);
			if (responseString == null)
			{
				return "";
			}

			try
			{
				AcceptResponse response = JsonConvert.DeserializeObject<AcceptResponse>(responseString);
				// A reply with status 0 but no DataConnector throws on the next line and ends in
				// the catch, giving an empty string.
				if (response != null && response.StatusCode == 0)
				{
					return response.DataConnector.Host;
				}
			}
			catch (Exception) {; }
			return "";
		}

		/// <summary>
		/// True only for a reply that parses and has StatusCode 0; a missing reply or a parse error
		/// gives false.
		/// </summary>
		public async Task<bool> RejectTaxi(string orderIdentifier)
		{
			var request = new RejectRequest
			{
				DeviceId = _deviceManager.DeviceId,
				OrderIdentifier = orderIdentifier
			};
			string jsonToSend = JsonConvert.SerializeObject(request);

			string responseString = await WebCallUtils.SendPostApplicationJSONAsync(SERVER_URL, METHOD_REJECTTAXI, jsonToSend, null, TIMEOUT_REJECTTAXI_MS);
			if (responseString == null)
			{
				return false;
			}

			try
			{
				RejectResponse response = JsonConvert.DeserializeObject<RejectResponse>(responseString);
				if (response != null && response.StatusCode == 0)
				{
					return true;
				}
			}
			catch (Exception) {; }
			return false;
		}

		/// <summary>
		/// The reply is never read and any exception is discarded, so the caller gets no sign of
		/// whether the cancellation reached the server.
		/// </summary>
		public async Task CancelTaxiOrder(string orderIdentifier)
		{
			try
			{
				NewSystemCancelOrderRequest requestCancelOrder = new NewSystemCancelOrderRequest
				{
					OrderIdentifier = orderIdentifier
				};
				string canceOrderJsonToSend = JsonConvert.SerializeObject(requestCancelOrder);
				await WebCallUtils.SendPostApplicationJSONAsync(SERVER_URL, METHOD_CANCELORDER, canceOrderJsonToSend, null, TIMEOUT_ACCEPTTAXI_MS);
			}
			catch (Exception)
			{
			}

		}

		/// <summary>
		/// Asks for the order state tied to this device id alone; it returns null when there is no
		/// reply or when the reply is unparsable or fails IsValid().
		/// </summary>
		public async Task<ResumeOrderResponse> ResumeOrder()
		{
			var request = new ResumeOrderRequest
			{
				DeviceId = _deviceManager.DeviceId,
			};
			string jsonToSend = JsonConvert.SerializeObject(request);

			string responseString = await WebCallUtils.SendPostApplicationJSONAsync(SERVER_URL, METHOD_RESUMEORDER, jsonToSend, null, TIMEOUT_RESUMEORDER_MS);
			if (responseString == null)
			{
				return null;
			}

			try
			{
				ResumeOrderResponse response = JsonConvert.DeserializeObject<ResumeOrderResponse>(responseString);
				if (response != null && response.IsValid())
				{
					return response;
				}
			}
			catch (Exception) {; }
			return null;
		}

		/// <summary>
		/// Returns the count and the coordinates of cars near the given point. A parsed reply is
		/// returned without any StatusCode check, and every failure gives (0, empty list).
		/// </summary>
		public async Task<(int, List<GpsCoordinates>)> CarsInRange(GpsCoordinates coordsToCheckForCars)
		{
			var request = new CarsInRangeRequest
			{
				Coords = coordsToCheckForCars
			};
			string jsonToSend = JsonConvert.SerializeObject(request);

			string responseString = await WebCallUtils.SendPostApplicationJSONAsync(SERVER_URL, METHOD_CARSINRANGE, jsonToSend, null, TIMEOUT_RESUMEORDER_MS);
			if (responseString == null)
			{
				return (0, new List<GpsCoordinates>());
			}

			try
			{
				CarsInRangeResponse response = JsonConvert.DeserializeObject<CarsInRangeResponse>(responseString);
				if (response != null)
				{
					return (response.CarsCountInRange, response.CarsCoords);
				}
			}
			catch (Exception)
			{
				return (0, new List<GpsCoordinates>());
			}
			return (0, new List<GpsCoordinates>());
		}

		public async Task<int> TotalCarsOnline()
		{
			// Posted with no body; a count of 0 comes back both for no cars and for a failed call.
			string responseString = await WebCallUtils.SendPostApplicationJSONAsync(SERVER_URL, METHOD_CARSONLINE, null, null, TIMEOUT_RESUMEORDER_MS);
			if (responseString == null)
			{
				return 0;
			}

			try
			{
				CarsTotalOnlineResponse response = JsonConvert.DeserializeObject<CarsTotalOnlineResponse>(responseString);
				if (response != null)
				{
					return response.CarsCount;
				}
			}
			catch (Exception)
			{
			}
			return 0;
		}

		/// <summary>
		/// The whole HistoryTrip is serialized as it is; no reply is read and every exception is
		/// discarded.
		/// </summary>
		public async Task SendRatingToServer(HistoryTrip ratedTrip)
		{
			try
			{
				string jsonToSend = JsonConvert.SerializeObject(ratedTrip);
				await WebCallUtils.SendPostApplicationJSONAsync(SERVER_URL, METHOD_RATETRIP, jsonToSend, null, TIMEOUT_RESUMEORDER_MS);
			}
			catch { }
		}

		public async Task SendChatMessageToDriverForOrder(string orderIdentifier, string messageForCustomer)
		{
			try
			{
				var request = new ChatMessageToCar
				{
					OrderIdentifier = orderIdentifier,
					Message = messageForCustomer
				};
				// The text goes out as the Message of a ChatMessageToCar; no reply is read.
				string jsonToSend = JsonConvert.SerializeObject(request);
				await WebCallUtils.SendPostApplicationJSONAsync(SERVER_URL, METHOD_SENDMESSAGETOCAR, jsonToSend, null, TIMEOUT_RESUMEORDER_MS);
			}
			catch (Exception)
			{
			}

		}

		public async Task SendFeedback(string message)
		{
			try
			{
				var request = new FeedbackRequest
				{
					FeedbackMessage = message,
					Platform = _deviceManager.IsIPhone ? "iphone" : "android",
					AppVer = _deviceManager.AppVer,
					OSVer = _deviceManager.OSVer,
					PhoneModel = _deviceManager.PhoneModel
				};
				string jsonToSend = JsonConvert.SerializeObject(request);
				await WebCallUtils.SendPostApplicationJSONAsync(SERVER_URL, METHOD_FEEDBACK, jsonToSend, null, TIMEOUT_RESUMEORDER_MS);
			}
			catch { }
		}

		/// <summary>
		/// Asks for a notice for the given point. If the reply carries one, it is shown through the
		/// notification manager and the method returns true; any other outcome gives false.
		/// </summary>
		public async Task<bool> GetNotificationFromServer(GpsCoordinates gpsCoordinates)
		{
			try
			{
				// Invariant culture keeps a decimal point in the path, for example 26.1 instead of
				// 26,1 under a comma culture, so the segments split cleanly on slashes.
				string responseString = await WebCallUtils.SendPostApplicationJSONAsync(SERVER_URL, METHOD_NOTIFICATION + "/" + gpsCoordinates.GpsLong.ToString(CultureInfo.InvariantCulture) + "/" + gpsCoordinates.GpsLat.ToString(CultureInfo.InvariantCulture), null, null, TIMEOUT_REJECTTAXI_MS);
				if (responseString != null)
				{
					NotificationResponse response = JsonConvert.DeserializeObject<NotificationResponse>(responseString);
					if (response?.Notification != null)
					{
						_notificationManager.ShowNotification(response.Notification);
						return true;
					}
				}
			}
			catch (Exception) {; }
			return false;
		}

		public async Task<string> GetAddressByLocation(GpsCoordinates gpsCoordinates)
		{
			try
			{
				string responseString = await WebCallUtils.SendPostApplicationJSONAsync(SERVER_URL, METHOD_ADDRESSBYLOCATION + "/" + gpsCoordinates.GpsLong.ToString(CultureInfo.InvariantCulture) + "/" + gpsCoordinates.GpsLat.ToString(CultureInfo.InvariantCulture), null, null, TIMEOUT_REJECTTAXI_MS);
				if (responseString != null)
				{
					AddressByLocationResponse response = JsonConvert.DeserializeObject<AddressByLocationResponse>(responseString);
					// A reply with status 0 but no Address throws here and falls through to the
					// fixed text below.
					if (response != null && response.StatusCode == 0 && !string.IsNullOrEmpty(response.Address.CompleteAddress))
					{
						return response.Address.CompleteAddress;
					}
				}
			}
			catch
			{
			}
			// The same fixed text comes back for every failure and for an empty address.
			return "Adresa necunoscuta";
		}

		public async Task<List<MyAddress>> GetLocationsByAddress(GpsCoordinates gpsCoordinates, string streetNameAndNumber)
		{
			try
			{
				// Only the street text is URL-encoded. The coordinates go in with a decimal point,
				// whatever the current culture.
				string responseString = await WebCallUtils.SendPostApplicationJSONAsync(SERVER_URL, METHOD_LOCATIONSBYADDRESS + "/" + gpsCoordinates.GpsLong.ToString(CultureInfo.InvariantCulture) + "/" + gpsCoordinates.GpsLat.ToString(CultureInfo.InvariantCulture) + "/" + System.Web.HttpUtility.UrlPathEncode(streetNameAndNumber), null, null, TIMEOUT_REJECTTAXI_MS);
				if (responseString != null)
				{
					LocationsByAddressResponse response = JsonConvert.DeserializeObject<LocationsByAddressResponse>(responseString);
					// A null Locations list throws here and ends in the catch; an empty list, like
					// every other failure, returns a new empty list.
					if (response != null && response.StatusCode == 0 && response.Locations.Count>0)
					{
						return response.Locations;
					}
				}
			}
			catch
			{
			}
			return new List<MyAddress>(){ };
		}

		public async Task<bool> IsNationalLocation(GpsCoordinates gpsCoordinates)
		{
			try
			{
				string responseString = await WebCallUtils.SendPostApplicationJSONAsync(SERVER_URL, METHOD_NATIONALLOCATION + "/" + gpsCoordinates.GpsLong.ToString(CultureInfo.InvariantCulture) + "/" + gpsCoordinates.GpsLat.ToString(CultureInfo.InvariantCulture), null, null, TIMEOUT_REJECTTAXI_MS);
				if (responseString != null)
				{
					NationalLocationResponse response = JsonConvert.DeserializeObject<NationalLocationResponse>(responseString);
					if (response != null && response.StatusCode == 0)
					{
						// Assigning and returning in one step keeps IsLocationNational equal to
						// the value just returned.
						return IsLocationNational = response.IsNationalLocation;
					}
				}
			}
			catch
			{
			}
			return IsLocationNational = true;//return to be conservative - national
		}

		/// <summary>
		/// Returns the route points, the estimated price in cents and the distance in meters for
		/// the trip between the two points.
		/// </summary>
		public async Task<(List<GpsCoordinates>, int, int)> EvaluatePathToLocation(GpsCoordinates sourceCoords, GpsCoordinates destinationCoords)
		{
			try
			{
				var request = new PathToLocationRequest
				{
					SourceCoords = sourceCoords,
					DestinationCoords = destinationCoords
				};

				string jsonToSend = JsonConvert.SerializeObject(request);
				string responseString = await WebCallUtils.SendPostApplicationJSONAsync(SERVER_URL, METHOD_EVALUATEPATH, jsonToSend, null, TIMEOUT_REJECTTAXI_MS);
				if (responseString != null)
				{
					PathToLocationResponse response = JsonConvert.DeserializeObject<PathToLocationResponse>(responseString);
					if (response != null && response.StatusCode == 0)
					{
						return (response.PathCoords, response.EstimatedPriceInCents, response.DistanceInMeters);
					}
				}
			}
			catch
			{
			}
			// On failure the result is an empty list with -1 as both the price and the distance.
			return (new List<GpsCoordinates>(), -1, -1);
		}
	}
}
