/*
 * Uploads locally stored events and statistics to a REST server, and fetches remote settings,
 * offers and advices into local storage. FetchRemoteConfig hands the response to
 * FetchConfigContext, which starts ProcessConfigIterator as a coroutine; the iterator writes the
 * static TPSettings values and decides isEnabled and isUploadAllowed. SendData acts only once
 * those flags allow it and IsBusy is clear, then passes through SyncCompletionHandler,
 * StartTableUpload, BigJsonSyncHandler and UploadPendingData to ApiClient.SendBigJson. Offer and
 * advice fetches use RestClient promises with small handler objects that carry the caller's
 * callback, and store the items over several frames through StaticCoroutine.
 */
using System;
using RSG;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using UnityEngine;
using Proyecto26;
using DalvoVex;
using LitJson;
public partial class RequestSender {
	/// <summary>
	/// Local storage used for events, pending statistics, advices, statistics and the sync, upload
	/// and pause timestamps.
	/// </summary>
	public Transport Transport;

	/// <summary>
	/// Built in the constructor with this sender as its owner; both upload paths end in its
	/// SendBigJson.
	/// </summary>
	public ApiClient ApiClient;

	/// <summary>
	/// Cleared when the server reports status 500, when settings or stored timestamps cannot be
	/// read or parsed, or when the upload pause cannot be reset; SendData does nothing while it is
	/// false.
	/// </summary>
	public bool isEnabled;

	/// <summary>
	/// False until the remote settings allow uploads.
	/// </summary>
	public bool isUploadAllowed;

	/// <summary>
	/// Set at the start of FetchRemoteConfig and cleared at the end of every path through
	/// FetchConfigContext and ProcessConfigIterator.
	/// </summary>
	public bool isFetchingConfig;

	/// <summary>
	/// True while an upload runs, so a second one does not start.
	/// </summary>
	public bool IsBusy;

	/// <summary>
	/// Unix seconds of the last fetch, -1 before one and after a failed one.
	/// </summary>
	public long LastOffersFetchTime;

	/// <summary>
	/// Same convention as LastOffersFetchTime; it is also reset to -1 when fewer advices are saved
	/// than were received.
	/// </summary>
	public long LastAdvicesFetchTime;

	/// <summary>
	/// Uploads stay blocked (isUploadAllowed false) until ProcessConfigIterator has read the remote
	/// settings.
	/// </summary>
	public RequestSender(Transport transport)
	{
		Transport = transport;
		ApiClient = new ApiClient(this);
		isEnabled = true;
		isUploadAllowed = false;
		LastOffersFetchTime = -1L;
		LastAdvicesFetchTime = -1L;
	}

	/// <summary>
	/// Fetches the remote settings; ProcessRemoteConfig applies them over the next frames.
	/// </summary>
	public void FetchRemoteConfig()
	{
		isFetchingConfig = true;
		// The request time is taken here and not when the response arrives, so the pause check in
		// ProcessConfigIterator compares the stored upload time with the moment the fetch began.
		FetchConfigContext context = new FetchConfigContext { Owner = this, now_timestamp = (int)SyncTimeHelper.GetUniqueTimestamp() };
		RestClient.Get<RemoteConfigContainer>(TPSettings.serverUrl + "/remote_config")
			.Then(context.OnRemoteConfigReceived)
			.Catch(context.OnRemoteConfigError);
	}

	/// <summary>
	/// Wraps the hand-written state machine in ProcessConfigIterator so that StaticCoroutine can
	/// step it one frame at a time.
	/// </summary>
	private IEnumerator ProcessRemoteConfig(RemoteConfigContainer remote_config_container, int now_timestamp)
	{
		return new ProcessConfigIterator(0) { owner = this, remote_config_container = remote_config_container, now_timestamp = now_timestamp };
	}

	/// <summary>
	/// Spreads the uploads of many games: adds 0 to uploadRandomDiff seconds to the interval.
	/// </summary>
	private void ApplyRandomSendDelay()
	{
		// UnityEngine.Random.Range with int arguments excludes the maximum, so the + 1 makes
		// uploadRandomDiff itself reachable; with a diff of 300 the interval grows by 0 to 300
		// seconds. ProcessConfigIterator sets the interval again right before each call, so the
		// additions do not accumulate over repeated config fetches.
		TPSettings.deferredSendIntervalSec += UnityEngine.Random.Range(0, TPSettings.uploadRandomDiff + 1);
	}

	/// <summary>
	/// Uploads the events stored since the last upload, up to nowMsec, or when there are none,
	/// the pending statistics. Does nothing while the sender is off, uploads are not allowed, or
	/// an upload is running.
	/// </summary>
	public void SendData(long nowMsec)
	{
		// The guard on IsBusy is what prevents two uploads from overlapping; the flag is set
		// immediately after it.
		if (!isEnabled || !isUploadAllowed || IsBusy)
		{
			return;
		}
		IsBusy = true;
		// The handler captures both timestamps, so StartTableUpload reads the same range even if
		// the stored last-sync time changes later.
		SyncCompletionHandler handler = new SyncCompletionHandler { owner = this, lastSyncTimestampMsec = Transport.GetLastSyncTimestamp(), nowSyncTimestampMsec = nowMsec };
		// A negative last-sync timestamp counts as -1, which only clears IsBusy; nothing is
		// uploaded until a last-sync time has been stored.
		handler.OnSyncCompleted(handler.lastSyncTimestampMsec < 0 ? -1 : 1);
	}

	private void StartTableUpload(long lastSyncTimestampMsec, long nowSyncTimestampMsec)
	{
		// A null result means the events could not be read, and the handler then only clears
		// IsBusy. An empty string means there are no new events, which leads to the
		// pending-statistics upload.
		string bigJson = Transport.GetEventsJson(lastSyncTimestampMsec, nowSyncTimestampMsec);
		new BigJsonSyncHandler { owner = this, nowSyncTimestampMsec = nowSyncTimestampMsec }.OnBigJsonSynced(bigJson == null ? -1 : 1, bigJson);
	}

	private void UploadPendingData(long nowSyncTimestampMsec)
	{
		string pendingJson = Transport.GetPendingStatisticsJson();
		// A null result means the read failed, so the upload stops and nothing is marked as
		// synced.
		if (pendingJson == null)
		{
			IsBusy = false;
		}
		else if (pendingJson == "")
		{
			// With nothing pending, the sync point still moves forward to nowSyncTimestampMsec, so
			// the next upload's event range starts from here.
			Transport.SetLastSyncTimestamp(nowSyncTimestampMsec);
			IsBusy = false;
		}
		else
		{
			// Passes true where the event path in BigJsonSyncHandler passes false, so SendBigJson
			// can tell the two kinds of upload apart.
			ApiClient.SendBigJson(pendingJson, nowSyncTimestampMsec, true);
		}
	}

	/// <summary>
	/// Fetches the player's offers and stores them. callback gets 0 once they are received, then
	/// 1 when all are stored, or -1 on any failure.
	/// </summary>
	public void FetchOffers(string player_slug, Action<int> callback)
	{
		// Recorded before the request is sent; the handlers put it back to -1 on a 500 status or
		// an error, so a failed fetch does not appear as a recent one.
		LastOffersFetchTime = SyncTimeHelper.GetUniqueTimestamp();
		ErrorHandlerScope scope = new ErrorHandlerScope { Owner = this, callback = callback };
		// Uri.EscapeDataString percent-encodes the slug for the query string and throws
		// ArgumentNullException when it is null, which happens after the fetch time has already
		// been recorded.
		RestClient.Get<TPOffersContainer>(TPSettings.serverUrl + "/offers?player_slug=" + Uri.EscapeDataString(player_slug))
			.Then(scope.OnOffersReceived)
			.Catch(scope.OnError);
	}

	/// <summary>
	/// Fetches the player's advices and stores them. callback gets 1 when all are stored, or -1
	/// on any failure.
	/// </summary>
	public void FetchAdvices(string player_slug, Action<int> callback)
	{
		// Recorded before the request; AdviceSyncHandler and AdviceCallbackContext reset it to -1
		// on a 500 status, a request error or an incomplete save.
		LastAdvicesFetchTime = SyncTimeHelper.GetUniqueTimestamp();
		AdviceSyncHandler handler = new AdviceSyncHandler { owner = this, callback = callback };
		RestClient.Get<TPAdvicesContainer>(TPSettings.serverUrl + "/advices?player_slug=" + Uri.EscapeDataString(player_slug))
			.Then(handler.OnAdvicesReceived)
			.Catch(handler.OnAdvicesError);
	}

	/// <summary>
	/// Wraps AdviceSaveEnumerator; callback receives (0, count) while saving and (1, count) once,
	/// at the end.
	/// </summary>
	private IEnumerator FetchAdvicesRoutine(TPAdvicesContainer tpAdvicesContainer, Action<int, int> callback)
	{
		return new AdviceSaveEnumerator(0) { owner = this, tpAdvicesContainer = tpAdvicesContainer, callback = callback };
	}

	/// <summary>
	/// Reports to the server that the offer was first opened at first_opened_at, then stores it.
	/// callback gets the rows changed (0 for an offer not stored), or -1 on failure.
	/// </summary>
	public void MarkOfferOpened(int offer_id, string first_opened_at, Action<int> callback)
	{
		MarkOpenedClosure closure = new MarkOpenedClosure { callback = callback, owner = this, offer_id = offer_id, first_opened_at = first_opened_at };
		// The request body holds just these two entries, under the keys offer_id and
		// first_opened_at.
		Dictionary<string, object> body = new Dictionary<string, object> { { "offer_id", offer_id }, { "first_opened_at", first_opened_at } };
		RestClient.Post<TPOffersContainer>(TPSettings.serverUrl + "/offers/opened", body)
			.Then(closure.OnResponse)
			.Catch(closure.OnFailure);
	}

	/// <summary>
	/// Returns whatever Transport.InsertStatistic returns; AdviceSaveEnumerator treats a value
	/// above 0 as a successful insert.
	/// </summary>
	public int SaveStatistic(string player_slug, int target_id, string type, string value)
	{
		return Transport.InsertStatistic(player_slug, target_id, type, value);
	}

	private sealed partial class FetchConfigContext
	{
		public RequestSender Owner;

		/// <summary>
		/// Unix seconds when the fetch was set up.
		/// </summary>
		public int now_timestamp;

		internal void OnRemoteConfigReceived(DalvoVex.RemoteConfigContainer remote_config_container)
		{
			// A 500 status turns the whole sender off rather than only blocking uploads, and no
			// settings are applied; the server's reason text is added to the log line.
			if (remote_config_container.status == 500)
			{
				Owner.isEnabled = false;
				Owner.isFetchingConfig = false;
				SyncTimeHelper.DebugLog(RsaStringDecryptor.DecryptString(new byte[]
				{
					92, 158, 220, 110, 153, 17, 89, 32, 161, 215, 144, 0, 19, 249, 50, 109, 4, 255, 173, 67, 249, 66, 147, 36, 186, 232, 58, 83, 233, 48, 164, 57,
					56, 124, 179, 236, 32, 78, 170, 172, 98, 140, 105, 120, 138, 23, 239, 109, 65, 8, 252, 160, 35, 37, 178, 115, 104, 97, 39, 170, 166, 156, 252, 249,
					50, 76, 174, 62, 174, 223, 133, 181, 106, 206, 211, 63, 109, 32, 65, 166, 233, 140, 147, 159, 162, 151, 162, 26, 10, 118, 9, 37, 212, 22, 73, 126,
					24, 103, 223, 100, 176, 242, 129, 127, 99, 195, 0, 132, 70, 166, 199, 229, 150, 155, 244, 80, 219, 11, 119, 119, 173, 240, 32, 147, 229, 246, 163, 54
				}, false) + remote_config_container.reason);
			}
			else
			{
				// Applying the settings is spread over frames; isFetchingConfig stays true until
				// the iterator reaches its final step.
				Proyecto26.StaticCoroutine.StartCoroutine(Owner.ProcessRemoteConfig(remote_config_container, now_timestamp));
			}
		}

		internal void OnRemoteConfigError(Exception e)
		{
			// A request failure blocks uploads but leaves isEnabled as it was, unlike the 500
			// status above.
			Owner.isUploadAllowed = false;
			Owner.isFetchingConfig = false;
			SyncTimeHelper.DebugLog(RsaStringDecryptor.DecryptString(new byte[]
			{
				143, 132, 142, 215, 174, 80, 236, 122, 51, 64, 94, 55, 231, 40, 79, 237, 77, 130, 76, 54, 243, 55, 225, 159, 249, 187, 76, 219, 84, 187, 69, 32,
				217, 32, 55, 216, 105, 73, 38, 163, 183, 43, 81, 182, 22, 153, 224, 12, 124, 208, 215, 240, 78, 120, 36, 48, 218, 60, 39, 116, 32, 114, 18, 105,
				59, 40, 241, 206, 178, 237, 234, 126, 129, 141, 185, 106, 21, 52, 121, 86, 41, 134, 126, 154, 98, 12, 155, 217, 22, 208, 98, 101, 198, 236, 95, 0,
				209, 39, 39, 17, 185, 86, 105, 165, 219, 32, 79, 229, 135, 121, 43, 178, 241, 227, 37, 179, 232, 244, 155, 175, 101, 64, 182, 89, 208, 8, 107, 147
			}, false));
		}
	}

	/// <summary>
	/// Each call to MoveNext runs one step, and each step that yields returns null so that the next
	/// step runs a frame later. Step 0 applies the settings, step 1 reads the last upload time when
	/// the config is active, and step 2 decides on the upload pause. All of them then meet at a
	/// shared tail that clears isFetchingConfig and yields once more; state 3 then ends the
	/// iterator.
	/// </summary>
	private sealed class ProcessConfigIterator : IEnumerator<object>, IEnumerator, IDisposable
	{
		private int state;

		private object current;

		public DalvoVex.RemoteConfigContainer remote_config_container;

		public RequestSender owner;

		public int now_timestamp;

		private bool isActive;

		/// <summary>
		/// Kept between step 1 and step 2 because the read and the pause check run on different
		/// frames.
		/// </summary>
		private string lastUploadTimestamp;

		object IEnumerator<object>.Current
		{
			[DebuggerHidden]
			get
			{
				return current;
			}
		}

		object IEnumerator.Current
		{
			[DebuggerHidden]
			get
			{
				return current;
			}
		}

		[DebuggerHidden]
		public ProcessConfigIterator(int initialState)
		{
			state = initialState;
		}

		[DebuggerHidden]
		void IDisposable.Dispose()
		{
		}

		bool IEnumerator.MoveNext()
		{
			RequestSender requestSender = owner;
			switch (state)
			{
			case 0:
				// State is set to -1 before any work, so if the step throws or returns early,
				// later calls to MoveNext fall to default and return false.
				state = -1;
				// A null container leaves isEnabled as it was and, like a request error, only
				// blocks uploads; it returns before the shared tail, so the iterator stops here.
				if (remote_config_container == null)
				{
					requestSender.isUploadAllowed = false;
					requestSender.isFetchingConfig = false;
					SyncTimeHelper.DebugLog(RsaStringDecryptor.DecryptString(new byte[]
					{
						143, 132, 142, 215, 174, 80, 236, 122, 51, 64, 94, 55, 231, 40, 79, 237, 77, 130, 76, 54, 243, 55, 225, 159, 249, 187, 76, 219, 84, 187, 69, 32,
						217, 32, 55, 216, 105, 73, 38, 163, 183, 43, 81, 182, 22, 153, 224, 12, 124, 208, 215, 240, 78, 120, 36, 48, 218, 60, 39, 116, 32, 114, 18, 105,
						59, 40, 241, 206, 178, 237, 234, 126, 129, 141, 185, 106, 21, 52, 121, 86, 41, 134, 126, 154, 98, 12, 155, 217, 22, 208, 98, 101, 198, 236, 95, 0,
						209, 39, 39, 17, 185, 86, 105, 165, 219, 32, 79, 229, 135, 121, 43, 178, 241, 227, 37, 179, 232, 244, 155, 175, 101, 64, 182, 89, 208, 8, 107, 147
					}, false));
					return false;
				}
				try
				{
					// Any exception while reading data, for example when data is null, goes to the
					// catch below and turns the sender off.
					isActive = remote_config_container.data.is_active;
					// A positive upload_interval replaces both the interval and the random spread.
					// Otherwise the local default is used with a spread of half of it, so a
					// default of 600 seconds gives (int)(600 * 0.5) = 300.
					if (remote_config_container.data.upload_interval > 0)
					{
						DalvoVex.TPSettings.deferredSendIntervalSec = remote_config_container.data.upload_interval;
						DalvoVex.TPSettings.uploadRandomDiff = remote_config_container.data.upload_random_diff;
					}
					else
					{
						DalvoVex.TPSettings.deferredSendIntervalSec = DalvoVexSettings.DeferredSendIntervalSec;
						DalvoVex.TPSettings.uploadRandomDiff = (int)(DalvoVex.TPSettings.deferredSendIntervalSec * 0.5);
					}
					DalvoVex.TPSettings.offline_limit = remote_config_container.data.offline_limit;
					DalvoVex.TPSettings.bot_limit = remote_config_container.data.bot_limit;
					DalvoVex.TPSettings.uploadFailLimit = remote_config_container.data.upload_fail_limit;
					DalvoVex.TPSettings.pauseUploadForHour = remote_config_container.data.pause_upload_for_hour;
					DalvoVex.TPSettings.getRemoteConfigInterval = remote_config_container.data.get_remote_config_interval;
					DalvoVex.TPSettings.uploadRowsLimit = remote_config_container.data.upload_rows_limit;
					// Must run after the interval has been set above, because it adds to that
					// value.
					requestSender.ApplyRandomSendDelay();
				}
				catch
				{
					requestSender.isEnabled = false;
					requestSender.isFetchingConfig = false;
					SyncTimeHelper.DebugLog(RsaStringDecryptor.DecryptString(new byte[]
					{
						143, 132, 142, 215, 174, 80, 236, 122, 51, 64, 94, 55, 231, 40, 79, 237, 77, 130, 76, 54, 243, 55, 225, 159, 249, 187, 76, 219, 84, 187, 69, 32,
						217, 32, 55, 216, 105, 73, 38, 163, 183, 43, 81, 182, 22, 153, 224, 12, 124, 208, 215, 240, 78, 120, 36, 48, 218, 60, 39, 116, 32, 114, 18, 105,
						59, 40, 241, 206, 178, 237, 234, 126, 129, 141, 185, 106, 21, 52, 121, 86, 41, 134, 126, 154, 98, 12, 155, 217, 22, 208, 98, 101, 198, 236, 95, 0,
						209, 39, 39, 17, 185, 86, 105, 165, 219, 32, 79, 229, 135, 121, 43, 178, 241, 227, 37, 179, 232, 244, 155, 175, 101, 64, 182, 89, 208, 8, 107, 147
					}, false));
					return false;
				}
				current = null;
				state = 1;
				return true;
			case 1:
				state = -1;
				// An inactive config only blocks uploads and goes straight to the shared tail
				// without reading the stored timestamp.
				if (!isActive)
				{
					SyncTimeHelper.DebugLog(RsaStringDecryptor.DecryptString(new byte[]
					{
						114, 109, 215, 57, 187, 67, 207, 32, 161, 160, 192, 205, 80, 247, 81, 242, 138, 0, 222, 244, 186, 71, 183, 90, 100, 31, 208, 98, 175, 113, 71, 242,
						38, 254, 230, 220, 187, 136, 235, 59, 23, 178, 100, 5, 78, 137, 88, 109, 237, 54, 246, 247, 166, 179, 216, 54, 95, 130, 28, 163, 252, 67, 184, 88,
						94, 6, 137, 131, 220, 209, 133, 116, 185, 215, 34, 49, 202, 240, 12, 161, 177, 223, 190, 56, 233, 207, 42, 69, 91, 115, 128, 72, 144, 107, 106, 249,
						4, 186, 183, 45, 85, 220, 234, 211, 245, 216, 7, 136, 223, 35, 8, 134, 206, 156, 72, 15, 153, 135, 23, 110, 154, 15, 254, 137, 52, 232, 119, 238
					}, false));
					requestSender.isUploadAllowed = false;
				}
				else
				{
					try
					{
						// The result is used in step 2: null turns the sender off, an empty string
						// allows uploads at once, and any other value is parsed as seconds.
						lastUploadTimestamp = requestSender.Transport.GetLastUploadTimestamp();
					}
					catch (Exception e)
					{
						requestSender.isEnabled = false;
						requestSender.isFetchingConfig = false;
						SyncTimeHelper.DebugLog(RsaStringDecryptor.DecryptString(new byte[]
						{
							83, 191, 223, 93, 88, 50, 19, 182, 205, 46, 212, 126, 233, 100, 197, 192, 207, 204, 199, 178, 22, 18, 207, 125, 241, 48, 224, 156, 228, 159, 15, 82,
							92, 90, 102, 188, 220, 107, 32, 198, 109, 149, 147, 46, 68, 158, 80, 79, 45, 231, 18, 244, 120, 29, 82, 245, 91, 180, 58, 15, 91, 51, 74, 22,
							15, 250, 71, 204, 79, 11, 231, 185, 40, 242, 132, 44, 160, 94, 230, 171, 67, 196, 245, 132, 14, 3, 167, 148, 216, 205, 234, 254, 76, 61, 90, 126,
							84, 206, 147, 152, 229, 117, 151, 181, 54, 115, 80, 136, 239, 206, 192, 235, 158, 243, 163, 208, 151, 195, 226, 187, 90, 109, 102, 187, 141, 1, 126, 202
						}, false) + e.ToString() + RsaStringDecryptor.DecryptString(new byte[]
						{
							30, 177, 46, 6, 210, 38, 122, 67, 88, 128, 122, 141, 207, 169, 127, 238, 1, 190, 220, 71, 81, 55, 162, 52, 104, 46, 42, 165, 177, 183, 221, 35,
							113, 180, 203, 228, 240, 239, 215, 181, 151, 136, 134, 236, 245, 183, 203, 51, 126, 117, 62, 210, 221, 235, 193, 179, 147, 18, 153, 25, 88, 56, 86, 171,
							185, 94, 25, 15, 168, 141, 119, 239, 125, 176, 173, 6, 21, 213, 69, 152, 140, 149, 236, 159, 170, 164, 166, 228, 126, 221, 39, 51, 56, 1, 164, 220,
							170, 17, 13, 63, 41, 249, 211, 91, 5, 79, 113, 90, 238, 122, 118, 31, 147, 180, 85, 178, 184, 225, 192, 105, 106, 166, 213, 97, 145, 210, 51, 56
						}, false));
						// A failed read stops the iterator here, so the shared tail and its log
						// line do not run for this case.
						return false;
					}
					current = null;
					state = 2;
					return true;
				}
				break;
			case 2:
				state = -1;
				if (lastUploadTimestamp == null)
				{
					requestSender.isEnabled = false;
				}
				else if (lastUploadTimestamp != "")
				{
					try
					{
						// The pause length is given in hours and compared in seconds. With
						// pauseUploadForHour 2 the limit is 7200; now 10000 and last upload 2000
						// give 8000 >= 7200, so the pause is reset. With last upload 5000 the
						// difference is 5000, and uploads stay blocked.
						if (now_timestamp - Convert.ToInt64(lastUploadTimestamp) >= DalvoVex.TPSettings.pauseUploadForHour * 3600)
						{
							// A negative result from ResetUploadPause counts as a storage failure
							// and turns the sender off instead of allowing uploads.
							if (requestSender.Transport.ResetUploadPause() < 0)
							{
								requestSender.isEnabled = false;
							}
							else
							{
								requestSender.isUploadAllowed = true;
								SyncTimeHelper.DebugLog(RsaStringDecryptor.DecryptString(new byte[]
								{
									112, 81, 88, 242, 79, 91, 105, 68, 169, 10, 46, 144, 33, 187, 144, 103, 20, 177, 227, 26, 79, 43, 0, 210, 159, 47, 216, 78, 96, 33, 12, 128,
									208, 145, 221, 84, 106, 136, 122, 156, 149, 237, 166, 231, 81, 236, 102, 163, 120, 237, 98, 160, 214, 4, 202, 141, 122, 200, 193, 159, 19, 197, 82, 221,
									32, 73, 249, 154, 103, 249, 205, 112, 204, 97, 97, 116, 29, 175, 113, 119, 11, 8, 82, 245, 175, 217, 116, 157, 24, 162, 167, 198, 131, 216, 181, 141,
									156, 223, 220, 71, 73, 10, 151, 84, 199, 152, 123, 174, 209, 87, 4, 76, 176, 96, 212, 90, 220, 132, 168, 121, 47, 198, 182, 204, 24, 246, 120, 148
								}, false));
							}
						}
						else
						{
							requestSender.isUploadAllowed = false;
							SyncTimeHelper.DebugLog(RsaStringDecryptor.DecryptString(new byte[]
							{
								207, 214, 122, 100, 100, 163, 116, 72, 200, 55, 31, 142, 246, 75, 41, 81, 140, 31, 169, 62, 16, 85, 157, 112, 33, 233, 160, 101, 132, 24, 173, 198,
								96, 100, 29, 67, 118, 60, 40, 64, 45, 223, 237, 7, 65, 109, 77, 90, 210, 8, 13, 229, 150, 69, 199, 5, 43, 90, 151, 183, 122, 178, 74, 181,
								197, 197, 188, 0, 255, 243, 153, 180, 68, 57, 230, 74, 2, 53, 21, 225, 236, 247, 237, 165, 13, 95, 186, 126, 46, 41, 133, 176, 243, 131, 76, 150,
								48, 4, 118, 128, 201, 116, 146, 180, 185, 194, 209, 210, 8, 13, 228, 18, 163, 137, 163, 170, 156, 236, 230, 240, 197, 242, 31, 15, 20, 132, 187, 98
							}, false));
						}
					}
					catch
					{
						// A stored value that Convert.ToInt64 cannot parse, or a failure in
						// ResetUploadPause, turns the sender off.
						requestSender.isEnabled = false;
					}
				}
				else
				{
					// An empty stored value means no pause is on record, so uploads are allowed
					// without any time check.
					requestSender.isUploadAllowed = true;
					SyncTimeHelper.DebugLog(RsaStringDecryptor.DecryptString(new byte[]
					{
						112, 81, 88, 242, 79, 91, 105, 68, 169, 10, 46, 144, 33, 187, 144, 103, 20, 177, 227, 26, 79, 43, 0, 210, 159, 47, 216, 78, 96, 33, 12, 128,
						208, 145, 221, 84, 106, 136, 122, 156, 149, 237, 166, 231, 81, 236, 102, 163, 120, 237, 98, 160, 214, 4, 202, 141, 122, 200, 193, 159, 19, 197, 82, 221,
						32, 73, 249, 154, 103, 249, 205, 112, 204, 97, 97, 116, 29, 175, 113, 119, 11, 8, 82, 245, 175, 217, 116, 157, 24, 162, 167, 198, 131, 216, 181, 141,
						156, 223, 220, 71, 73, 10, 151, 84, 199, 152, 123, 174, 209, 87, 4, 76, 176, 96, 212, 90, 220, 132, 168, 121, 47, 198, 182, 204, 24, 246, 120, 148
					}, false));
				}
				// The value is dropped once used, so a rerun cannot act on an old timestamp.
				lastUploadTimestamp = null;
				break;
			case 3:
				state = -1;
				return false;
			default:
				return false;
			}
			// Shared tail reached from steps 1 and 2; the message below is logged only when one of
			// them has turned the sender off.
			requestSender.isFetchingConfig = false;
			if (!requestSender.isEnabled)
			{
				SyncTimeHelper.DebugLog(RsaStringDecryptor.DecryptString(new byte[]
				{
					143, 132, 142, 215, 174, 80, 236, 122, 51, 64, 94, 55, 231, 40, 79, 237, 77, 130, 76, 54, 243, 55, 225, 159, 249, 187, 76, 219, 84, 187, 69, 32,
					217, 32, 55, 216, 105, 73, 38, 163, 183, 43, 81, 182, 22, 153, 224, 12, 124, 208, 215, 240, 78, 120, 36, 48, 218, 60, 39, 116, 32, 114, 18, 105,
					59, 40, 241, 206, 178, 237, 234, 126, 129, 141, 185, 106, 21, 52, 121, 86, 41, 134, 126, 154, 98, 12, 155, 217, 22, 208, 98, 101, 198, 236, 95, 0,
					209, 39, 39, 17, 185, 86, 105, 165, 219, 32, 79, 229, 135, 121, 43, 178, 241, 227, 37, 179, 232, 244, 155, 175, 101, 64, 182, 89, 208, 8, 107, 147
				}, false));
			}
			current = null;
			// The last true return gives one more frame; the next MoveNext reaches state 3 and
			// ends the coroutine.
			state = 3;
			return true;
		}

		[DebuggerHidden]
		void IEnumerator.Reset()
		{
			throw new NotSupportedException();
		}
	}

	/// <summary>
	/// Carries the event range chosen in SendData to StartTableUpload: a negative response only
	/// clears IsBusy, a positive one starts the upload, and 0 does nothing.
	/// </summary>
	private sealed class SyncCompletionHandler
	{
		public RequestSender owner;

		public long lastSyncTimestampMsec;

		public long nowSyncTimestampMsec;

		internal void OnSyncCompleted(int response)
		{
			if (response < 0)
			{
				owner.IsBusy = false;
			}
			else if (response > 0)
			{
				owner.StartTableUpload(lastSyncTimestampMsec, nowSyncTimestampMsec);
			}
		}
	}

	private sealed class BigJsonSyncHandler
	{
		public RequestSender owner;

		public long nowSyncTimestampMsec;

		/// <summary>
		/// Positive with an empty string moves on to the pending statistics; positive with content
		/// sends the events; negative clears IsBusy; 0 does nothing.
		/// </summary>
		internal void OnBigJsonSynced(int response, string bigJson)
		{
			if (response > 0)
			{
				if (bigJson == "")
				{
					owner.UploadPendingData(nowSyncTimestampMsec);
				}
				else
				{
					owner.ApiClient.SendBigJson(bigJson, nowSyncTimestampMsec, false);
				}
			}
			else if (response < 0)
			{
				owner.IsBusy = false;
			}
		}
	}

	/// <summary>
	/// Holds the caller's callback between the promise handlers and AdviceCallbackContext, which
	/// reaches it through the handler field.
	/// </summary>
	private sealed class AdviceSyncHandler
	{
		public RequestSender owner;

		public Action<int> callback;

		internal void OnAdvicesReceived(DalvoVex.TPAdvicesContainer tpAdvicesContainer)
		{
			AdviceCallbackContext callbackContext = new AdviceCallbackContext();
			callbackContext.handler = this;
			callbackContext.tpAdvicesContainer = tpAdvicesContainer;
			// A 500 status resets the fetch time so that the fetch does not count as recent, then
			// reports -1 without storing anything.
			if (tpAdvicesContainer.status == 500)
			{
				owner.LastAdvicesFetchTime = -1L;
				SyncTimeHelper.DebugLog(RsaStringDecryptor.DecryptString(new byte[]
				{
					38, 242, 111, 246, 81, 134, 150, 73, 205, 29, 143, 237, 34, 93, 39, 217, 126, 251, 238, 154, 142, 42, 154, 58, 79, 196, 55, 190, 187, 103, 58, 95,
					192, 218, 107, 9, 167, 217, 236, 11, 66, 201, 100, 132, 120, 36, 247, 171, 128, 139, 73, 205, 253, 59, 51, 83, 7, 194, 143, 149, 3, 126, 93, 60,
					167, 248, 194, 99, 121, 32, 146, 200, 195, 220, 177, 105, 229, 173, 51, 78, 25, 9, 120, 253, 29, 53, 66, 89, 11, 119, 239, 104, 68, 69, 64, 135,
					16, 204, 121, 21, 123, 103, 3, 56, 211, 112, 84, 155, 228, 175, 114, 180, 8, 238, 114, 69, 37, 201, 11, 49, 95, 190, 54, 98, 13, 240, 45, 225
				}, false) + tpAdvicesContainer.reason);
				callback(-1);
			}
			else
			{
				SyncTimeHelper.DebugLog(RsaStringDecryptor.DecryptString(new byte[]
				{
					35, 179, 12, 186, 242, 86, 132, 201, 208, 122, 149, 86, 164, 126, 255, 235, 224, 28, 7, 32, 81, 201, 161, 103, 198, 67, 189, 58, 208, 142, 218, 159,
					110, 60, 222, 212, 46, 146, 100, 105, 253, 163, 241, 60, 100, 150, 139, 125, 200, 80, 144, 212, 216, 224, 199, 231, 215, 219, 162, 48, 236, 107, 247, 118,
					167, 206, 234, 113, 196, 17, 214, 112, 77, 115, 252, 188, 58, 186, 50, 18, 208, 224, 26, 17, 157, 190, 16, 130, 34, 246, 67, 255, 1, 241, 176, 35,
					105, 88, 208, 130, 232, 223, 145, 4, 91, 201, 144, 63, 12, 188, 139, 58, 24, 158, 101, 24, 103, 177, 157, 68, 202, 190, 213, 76, 231, 122, 84, 94
				}, false) + tpAdvicesContainer.data.Length + RsaStringDecryptor.DecryptString(new byte[]
				{
					102, 233, 240, 158, 90, 128, 200, 128, 25, 140, 149, 139, 109, 203, 90, 89, 228, 219, 22, 92, 198, 246, 156, 111, 100, 79, 48, 232, 246, 181, 84, 95,
					242, 228, 41, 25, 12, 180, 66, 135, 54, 44, 49, 249, 81, 44, 83, 70, 246, 142, 91, 60, 84, 221, 43, 60, 59, 53, 41, 104, 53, 102, 82, 47,
					91, 60, 191, 26, 28, 13, 51, 75, 5, 204, 130, 93, 28, 56, 235, 22, 51, 72, 99, 228, 135, 244, 244, 98, 141, 213, 65, 240, 224, 165, 79, 16,
					252, 196, 115, 43, 175, 84, 40, 254, 187, 140, 14, 226, 195, 54, 35, 74, 84, 247, 12, 75, 10, 230, 235, 237, 207, 36, 51, 244, 214, 157, 73, 43
				}, false));
				// When the server returns zero advices, no save routine starts: there is nothing to
				// store, so the caller gets 1 at once.
				if (tpAdvicesContainer.data.Length != 0)
				{
					Proyecto26.StaticCoroutine.StartCoroutine(owner.FetchAdvicesRoutine(tpAdvicesContainer, callbackContext.OnAdviceSaved));
				}
				else
				{
					callback(1);
				}
			}
		}

		internal void OnAdvicesError(Exception e)
		{
			// Any request error is handled the same way as a 500 status: the fetch time goes back
			// to -1 and the callback receives -1.
			owner.LastAdvicesFetchTime = -1L;
			SyncTimeHelper.DebugLog(RsaStringDecryptor.DecryptString(new byte[]
			{
				204, 149, 55, 62, 59, 86, 116, 141, 162, 175, 121, 100, 202, 204, 81, 115, 76, 243, 73, 179, 174, 97, 252, 247, 78, 184, 208, 185, 239, 219, 47, 109,
				65, 232, 108, 244, 66, 242, 126, 182, 48, 3, 133, 228, 16, 87, 63, 8, 247, 247, 60, 64, 133, 178, 16, 114, 189, 51, 150, 62, 74, 206, 6, 230,
				199, 93, 118, 185, 254, 230, 111, 107, 216, 180, 201, 227, 194, 139, 114, 1, 20, 13, 221, 33, 96, 60, 229, 39, 35, 220, 153, 60, 56, 51, 206, 102,
				157, 78, 201, 63, 33, 91, 205, 150, 113, 251, 7, 242, 253, 144, 61, 110, 123, 122, 108, 101, 195, 207, 96, 172, 94, 1, 41, 197, 161, 140, 84, 254
			}, false) + e);
			callback(-1);
		}
	}

	/// <summary>
	/// Turns the per-save progress from AdviceSaveEnumerator into the single result of
	/// FetchAdvices.
	/// </summary>
	private sealed class AdviceCallbackContext
	{
		public DalvoVex.TPAdvicesContainer tpAdvicesContainer;

		public AdviceSyncHandler handler;

		internal void OnAdviceSaved(int response, int success_count)
		{
			// Progress calls with response 0 are ignored; only the final call with 1 reaches the
			// caller.
			if (response > 0)
			{
				// success_count counts only the advices whose insert and statistic both succeeded.
				// With 3 advices and one failed insert it is 2, and the caller gets -1.
				if (success_count == tpAdvicesContainer.data.Length)
				{
					handler.callback(1);
				}
				else
				{
					handler.owner.LastAdvicesFetchTime = -1L;
					handler.callback(-1);
				}
			}
		}
	}

	/// <summary>
	/// Saves one advice per step. An advice whose insert succeeds takes two frames, one after the
	/// insert and one after its statistic; a failed insert goes on to the next advice in the same
	/// call. It finishes with callback(1, savedCount), yields once, and ends at state 3.
	/// </summary>
	private sealed class AdviceSaveEnumerator : IEnumerator<object>, IEnumerator, IDisposable
	{
		private int state;

		private object current;

		public DalvoVex.TPAdvicesContainer tpAdvicesContainer;

		public RequestSender owner;

		public Action<int, int> callback;

		/// <summary>
		/// Advices for which both InsertAdvice and the following SaveStatistic returned above 0.
		/// </summary>
		private int savedCount;

		private DalvoVex.TPAdviceRawData[] advicesToSave;

		private int adviceIndex;

		private DalvoVex.TPAdviceRawData currentAdvice;

		/// <summary>
		/// The InsertAdvice result is kept from the step that inserts to the next step, which
		/// decides whether to record a statistic.
		/// </summary>
		private int saveResult;

		object IEnumerator<object>.Current
		{
			[DebuggerHidden]
			get
			{
				return current;
			}
		}

		object IEnumerator.Current
		{
			[DebuggerHidden]
			get
			{
				return current;
			}
		}

		[DebuggerHidden]
		public AdviceSaveEnumerator(int initialState)
		{
			state = initialState;
		}

		[DebuggerHidden]
		void IDisposable.Dispose()
		{
		}

		bool IEnumerator.MoveNext()
		{
			RequestSender requestSender = owner;
			switch (state)
			{
			case 0:
				state = -1;
				savedCount = 0;
				advicesToSave = tpAdvicesContainer.data;
				adviceIndex = 0;
				break;
			case 1:
				state = -1;
				// The statistic is written only after a successful insert; a result of 0 or below
				// skips both the count and the extra yield.
				if (saveResult > 0)
				{
					// The target id is the advice id, and the value passed is null.
					if (requestSender.SaveStatistic(currentAdvice.player_slug, currentAdvice.advice_id, RsaStringDecryptor.DecryptString(new byte[]
					{
						92, 105, 78, 112, 168, 68, 33, 212, 127, 16, 191, 126, 210, 77, 0, 86, 51, 154, 255, 12, 243, 217, 77, 71, 145, 240, 114, 216, 158, 88, 41, 76,
						56, 187, 146, 48, 50, 71, 233, 211, 21, 71, 206, 114, 77, 138, 223, 26, 88, 147, 64, 103, 45, 123, 203, 189, 237, 217, 21, 24, 173, 207, 56, 153,
						204, 32, 15, 51, 90, 243, 45, 217, 46, 18, 75, 44, 96, 19, 5, 59, 107, 84, 45, 38, 113, 61, 126, 137, 181, 85, 12, 255, 91, 117, 103, 34,
						140, 142, 187, 21, 10, 171, 144, 79, 108, 58, 224, 176, 87, 109, 239, 128, 198, 251, 212, 18, 118, 35, 172, 155, 188, 146, 87, 221, 111, 183, 165, 147
					}, false), null) > 0)
					{
						savedCount++;
					}
					callback(0, savedCount);
					current = null;
					state = 2;
					return true;
				}
				// Advances the index without yielding, so the code below inserts the next advice
				// in this same call.
				currentAdvice = null;
				adviceIndex++;
				break;
			case 2:
				state = -1;
				currentAdvice = null;
				adviceIndex++;
				break;
			case 3:
				state = -1;
				return false;
			default:
				return false;
			}
			// An empty data array falls straight through to the final callback. AdviceSyncHandler
			// never starts this routine in that case.
			if (adviceIndex < advicesToSave.Length)
			{
				currentAdvice = advicesToSave[adviceIndex];
				saveResult = requestSender.Transport.InsertAdvice(currentAdvice.advice_id, currentAdvice.player_slug, currentAdvice.create_datetime, currentAdvice.valid_until, currentAdvice.model_name, currentAdvice.display_parameters, currentAdvice.recommendations);
				callback(0, savedCount);
				current = null;
				state = 1;
				return true;
			}
			// Releases the array reference once all advices have been handled.
			advicesToSave = null;
			// savedCount equals the data length only if every advice was inserted and its
			// statistic recorded; AdviceCallbackContext relies on that.
			callback(1, savedCount);
			current = null;
			state = 3;
			return true;
		}

		[DebuggerHidden]
		void IEnumerator.Reset()
		{
			throw new NotSupportedException();
		}
	}

	private sealed partial class ErrorHandlerScope
	{
		public RequestSender Owner;

		public Action<int> callback;

		internal void OnOffersReceived(DalvoVex.TPOffersContainer tpOffersContainer)
		{
			// countCheckScope carries the container to FetchOffersRoutine's result check together
			// with this scope.
			CountCheckScope countCheckScope = new CountCheckScope();
			countCheckScope.Scope = this;
			countCheckScope.tpOffersContainer = tpOffersContainer;
			if (tpOffersContainer.status == 500)
			{
				// A 500 status resets the fetch time and reports -1 without storing anything.
				Owner.LastOffersFetchTime = -1L;
				SyncTimeHelper.DebugLog(RsaStringDecryptor.DecryptString(new byte[]
				{
					58, 248, 195, 120, 131, 36, 101, 178, 189, 70, 118, 41, 38, 151, 243, 72, 158, 176, 208, 111, 213, 183, 102, 52, 179, 186, 122, 183, 43, 254, 221, 0,
					111, 178, 198, 78, 199, 192, 90, 48, 128, 252, 162, 124, 203, 144, 11, 107, 32, 166, 15, 31, 97, 255, 253, 249, 173, 77, 190, 238, 207, 139, 172, 124,
					216, 248, 44, 165, 229, 20, 154, 121, 200, 229, 231, 76, 74, 91, 171, 154, 193, 188, 138, 124, 186, 32, 98, 229, 34, 134, 241, 206, 66, 178, 8, 70,
					200, 93, 150, 190, 21, 126, 22, 70, 144, 21, 107, 177, 144, 194, 86, 12, 104, 175, 67, 56, 22, 131, 5, 6, 55, 130, 137, 80, 253, 198, 210, 57
				}, false) + tpOffersContainer.reason);
				callback(-1);
			}
			else
			{
				SyncTimeHelper.DebugLog(RsaStringDecryptor.DecryptString(new byte[]
				{
					22, 66, 155, 18, 36, 58, 26, 61, 5, 178, 183, 29, 104, 173, 201, 62, 194, 238, 60, 168, 54, 228, 205, 175, 71, 243, 107, 172, 96, 185, 149, 207,
					230, 151, 138, 146, 244, 58, 193, 181, 187, 95, 52, 118, 153, 112, 198, 150, 142, 101, 235, 136, 88, 121, 167, 135, 48, 242, 223, 43, 249, 43, 106, 244,
					243, 189, 50, 150, 233, 10, 248, 171, 80, 104, 119, 229, 30, 135, 247, 254, 221, 182, 147, 161, 219, 213, 179, 124, 246, 69, 232, 97, 255, 216, 252, 48,
					43, 58, 98, 83, 233, 68, 113, 88, 210, 70, 155, 104, 199, 21, 101, 130, 207, 95, 58, 177, 61, 80, 239, 40, 122, 154, 240, 21, 56, 41, 116, 167
				}, false) + tpOffersContainer.data.Length + RsaStringDecryptor.DecryptString(new byte[]
				{
					74, 116, 231, 243, 173, 189, 36, 164, 85, 205, 245, 154, 216, 14, 125, 126, 32, 209, 20, 19, 170, 13, 191, 162, 216, 119, 255, 181, 29, 144, 103, 12,
					117, 212, 185, 75, 14, 8, 222, 251, 133, 152, 98, 191, 122, 111, 177, 255, 137, 150, 239, 155, 237, 83, 228, 210, 66, 195, 234, 123, 167, 86, 9, 168,
					232, 145, 12, 208, 209, 123, 70, 11, 160, 20, 185, 210, 124, 193, 198, 19, 24, 93, 207, 121, 190, 73, 226, 33, 149, 80, 225, 123, 72, 98, 104, 197,
					227, 12, 163, 204, 127, 170, 180, 224, 5, 102, 211, 120, 11, 29, 167, 11, 176, 254, 201, 39, 48, 241, 179, 148, 254, 131, 55, 99, 172, 103, 235, 39
				}, false));
				// With zero offers no save routine starts, and the caller gets 0 alone.
				if (tpOffersContainer.data.Length != 0)
				{
					Proyecto26.StaticCoroutine.StartCoroutine(Owner.FetchOffersRoutine(tpOffersContainer, countCheckScope.CheckResult));
				}
				// Called whether or not a save routine started, and before any offer is stored.
				callback(0);
			}
		}
	}
}
