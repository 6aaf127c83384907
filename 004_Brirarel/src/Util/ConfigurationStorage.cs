/*
 * Persists and restores server and view settings through two private shared-preference files,
 * "Servers" and "Views". Small getters and setters keep the auto-connect server id and the last
 * shown grid id as Guid strings, and the getters return Guid.Empty when a value is absent or
 * unreadable. PutServers rebuilds ApplicationManager.Servers from index-suffixed keys under
 * ApplicationManager.LockObj. PutViews then attaches each server's saved views, and it loads the
 * servers first when that list is empty. Each public method except the constructor and
 * SetSharedPreferences logs its exceptions and swallows them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Manager;

namespace Brirarel.Util
{
	public class ConfigurationStorage
	{
		/// <summary>
		/// Collects the id of each server read by PutServers, in storage order. Nothing in this
		/// class clears it.
		/// </summary>
		public List<Guid> ServersId = new List<Guid>();
		
		private ISharedPreferences _serversPreferences;
		private ISharedPreferences _viewsPreferences;
		
		private static string AttachedServerNameKey = "AttachedServerName";
		private static string AttachedServerIdKey = "AttachedServerId";
		private static string AttachedServersCountKey = "AttachedServersCount";

		public ConfigurationStorage()
		{
            _viewsPreferences = Application.Context.GetSharedPreferences("Views", FileCreationMode.Private);
            _serversPreferences = Application.Context.GetSharedPreferences("Servers", FileCreationMode.Private);
        }

		/// <summary>
		/// Replaces both stores used by every later read and write in this class.
		/// </summary>
		public void SetSharedPreferences(ISharedPreferences serversPreferences, ISharedPreferences viewsProferences)
		{
			_serversPreferences = serversPreferences;
			_viewsPreferences = viewsProferences;
		}

		public void SaveAutoconnectingServerId(Guid serverId)
		{
			try
			{
				var preferencesEditor = _serversPreferences.Edit();
				preferencesEditor.PutString("last_connected_server_id", serverId.ToString());
				// Commit writes synchronously, so the value is stored by the time this method
				// returns.
				preferencesEditor.Commit();
			}
			catch (Exception e)
			{
				ApplicationManager.Log.LogError(e, "ac7561c6-6cda-4baa-88f8-54010da5a91a", "SaveAutoconnectingServerId");
			}
		}

		public void SaveLastShownGridId(Guid gridId)
		{
			try
			{
				var preferencesEditor = _viewsPreferences.Edit();
				preferencesEditor.PutString("last_shown_grid_id", gridId.ToString());
				preferencesEditor.Commit();
			}
			catch (Exception e)
			{
				ApplicationManager.Log.LogError(e, "4adbeac7-01a8-4e80-b515-8a3684e4b727", "SaveLastShownGridId");
			}
		}

		public Guid GetAutoconnectingServerId()
		{
			try
			{
				// Contains is checked first so that an id that was never saved yields Guid.Empty.
				// A stored string that is not a Guid makes Parse throw, and the catch also turns
				// that into Guid.Empty.
				return _serversPreferences.Contains("last_connected_server_id")
					? Guid.Parse(_serversPreferences.GetString("last_connected_server_id", Guid.Empty.ToString()))
					: Guid.Empty;
			}
			catch (Exception e)
			{
				ApplicationManager.Log.LogError(e, "7f319083-5cf3-4a4e-a0d6-a7dbf5147821", "GetAutoconnectingServerId");
				return Guid.Empty;
			}
		}

		public Guid GetLastShownGridId()
		{
			try
			{
				return _viewsPreferences.Contains("last_shown_grid_id")
					? Guid.Parse(_viewsPreferences.GetString("last_shown_grid_id", Guid.Empty.ToString()))
					: Guid.Empty;
			}
			catch (Exception e)
			{
				ApplicationManager.Log.LogError(e, "cc65a51d-2347-48b6-88c6-61fe414871c3", "GetLastShownGridId");
				return Guid.Empty;
			}
		}

		public void PutServers()
		{
			try
			{
				lock (ApplicationManager.LockObj)
				{
					// The list is cleared before the Count check, so with no saved servers the
					// result is an empty list rather than the previous contents.
					ApplicationManager.Servers.Clear();

					if (_serversPreferences == null)
					{
						_serversPreferences = Application.Context.GetSharedPreferences("Servers", FileCreationMode.Private);
					}

					if (!_serversPreferences.Contains("Count")) return;
					// Each server's fields use keys suffixed with its index. For example, with
					// Count 2 the method reads Address0 through Guid0, then Address1 through
					// Guid1.
					var count = _serversPreferences.GetInt("Count", 0);

					for (int i = 0; i < count; i++)
					{
						var address = _serversPreferences.GetString("Address" + i, string.Empty);
						var userName = _serversPreferences.GetString("User" + i, string.Empty);
						var password = _serversPreferences.GetString("Password" + i, string.Empty);
						var isDemo = _serversPreferences.GetBoolean("isDemo" + i, false);
						var isVestaDemo = _serversPreferences.GetBoolean("isVestaDemo" + i, false);
						var serName = _serversPreferences.GetString("ServerName" + i, string.Empty);
						var senderId = _serversPreferences.GetString("SenderId" + i, string.Empty);
						var servGuidString = _serversPreferences.GetString("Guid" + i, string.Empty);
						// The Guid constructor throws on an empty or malformed value. That
						// exception reaches the outer catch and stops the loop, so only the
						// servers added before it remain.
						var servGuid = new Guid(_serversPreferences.GetString("Guid" + i, string.Empty));
						bool? useActiveDirectory = false;
						useActiveDirectory = _serversPreferences.GetBoolean("UseActiveDirectory" + i, false);


						bool? useSsl = false;
						// SSL is inferred from the address text: any address containing "https" is
						// marked to use it.
						if (address.Contains("https"))
						{
							useSsl = true;
						}

						ServersId.Add(servGuid);

						if (isVestaDemo)
						{
							// For servers with this demo flag, one fixed host address in the
							// stored URL is swapped for another.
							address = address.Replace("203.0.113.10", "203.0.113.11");
						}

						var serversIdDictionary = new Dictionary<Guid, string>();
						try
						{
							// The attached-server count is a single key shared by all servers, so
							// each server reads the same number of entries. Keys join the name,
							// the server index and the entry index: server 0, entry 1 reads
							// "AttachedServerId01".
							var attachedServersCount = _serversPreferences.GetInt(AttachedServersCountKey, 0);
							for (var attachedServerIndex = 0; attachedServerIndex < attachedServersCount; attachedServerIndex++)
							{
								// A missing id key falls back to the server's SenderId, and a
								// missing name key falls back to its ServerName. If those fallback
								// ids repeat, Dictionary.Add throws, and the inner catch keeps the
								// entries collected so far.
								var attachedServerIdString = _serversPreferences.GetString(AttachedServerIdKey + i + attachedServerIndex, senderId);
								var attachedServerName = _serversPreferences.GetString(AttachedServerNameKey + i + attachedServerIndex, serName);
								var attachedServerId = Guid.Parse(attachedServerIdString);
								serversIdDictionary.Add(attachedServerId, attachedServerName);
							}
						}
						catch (Exception e)
						{
							ApplicationManager.Log.LogError(e, "128H61F6-BH26-4C48-824A-0F357A054DD5",
															 "Извлечение информации о прикрепленных серверах");
						}

						// The server is added even when reading its attached servers failed,
						// carrying whatever entries were collected.
						ApplicationManager.Servers.Add(new global::Manager.Server
						{
							Address = address,
							ServerName = serName,
							UserName = userName,
							Password = password,
							FindServ = servGuid,
							SenderId = senderId,
							IsDemo = isDemo,
							UseSsl = useSsl,
							UseActiveDirectory = useActiveDirectory.Value,
							IsVestaDemo = isVestaDemo,
							ServersDict = serversIdDictionary
						});
					}
				}
			}
			catch (Exception e)
			{
				ApplicationManager.Log.LogError(e, "499137f4-93d4-4567-83e1-caeb32e02928", " PutServers");
			}
		}

		/// <summary>
		/// Keys use the server slot j and the view slot i. For example, j=0 and i=2 reads
		/// ViewName02, ViewId02, ViewGreed02, and Dict02Pos0 onward.
		/// </summary>
		public void PutViews()
		{
			try
			{
				if (_viewsPreferences == null)
				{
					_viewsPreferences = Application.Context.GetSharedPreferences("Views", FileCreationMode.Private);
				}

				if (_serversPreferences == null)
				{
					_serversPreferences = Application.Context.GetSharedPreferences("Servers", FileCreationMode.Private);
				}

				if (!_viewsPreferences.Contains("CountServ")) return;

				var countServerBase = _viewsPreferences.GetInt("CountServ", 0);

				// Views are attached to server objects, so servers are loaded first when the list
				// is empty. Otherwise the existing list is used as it stands.
				if (!ApplicationManager.Servers.Any())
				{
					PutServers();
				}

				for (int j = 0; j < countServerBase; j++)
				{
					var servId = new Guid(_viewsPreferences.GetString("ServerId" + j, string.Empty));
					var servCountView = _viewsPreferences.GetInt("CountViews" + j, 0);

					lock (ApplicationManager.LockObj)
					{
						var server = ApplicationManager.Servers.Find(serv => serv.FindServ == servId);
						// A saved group of views whose server is not in the list is skipped.
						if (server == null)
						{
							continue;
						}

						// Views are cleared only for servers that have a saved group, so other
						// servers keep the views they already had.
						server.Views.Clear();
						for (int i = 0; i < servCountView; i++)
						{
							var cameraIdsByPosition = new Dictionary<int, Guid>();

							var nameView = _viewsPreferences.GetString("ViewName" + j + i, string.Empty);
							var viewIdString = _viewsPreferences.GetString("ViewId" + j + i, string.Empty);
							var viewGuidFromStorage = Guid.NewGuid();
							// On failure TryParse sets the out value to Guid.Empty, replacing the
							// NewGuid above, so an unreadable id becomes Guid.Empty.
							Guid.TryParse(viewIdString, out viewGuidFromStorage);
							var gridView = (Greed)_viewsPreferences.GetInt("ViewGreed" + j + i, 0);
							// Positions run from 0 up to the grid type's capacity. Empty positions
							// are left out of the dictionary.
							for (int x = 0; x < global::Common.Helpers.GridTypesHelper.GetCapacityForGridType(gridView); x++)
							{
								var cameraIdString = _viewsPreferences.GetString("Dict" + j + i + "Pos" + x, string.Empty);
								if (!string.IsNullOrEmpty(cameraIdString))
								{
									cameraIdsByPosition.Add(x, new Guid(cameraIdString));
								}
							}

							server.Views.Add(new UserView { Id = viewGuidFromStorage, Dict = cameraIdsByPosition, GreedView = gridView, Name = nameView });
						}
					}
				}
			}
			catch (Exception e)
			{
				ApplicationManager.Log.LogError(e, "5460845d-9787-4654-b9f4-2dff1a41de41", "PutViews");
			}
		}
	}
}
