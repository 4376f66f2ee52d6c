/*
 * Hosts the main editing screen. It builds the graph-paper view in code, wires the document,
 * file-menu and image-picker controllers to it, opens a .geom file handed over by an intent, and
 * runs the premium in-app purchase through a billing service connection. Startup opens the default
 * document before reading intent data, so an incoming file is loaded on top of it. Billing goes
 * from the connection event to the product query to a scan of owned purchases. Purchase results
 * that arrive through OnActivityResult set a flag that triggers one more scan. Settings appear as
 * a fragment toggled from the menu and dismissed by tapping the paper.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Widget;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Graphics;
using Xamarin;
using System.Threading.Tasks;
using Android.Net;
using Android.Extra;
using System.Diagnostics;
using Geometry.UI.Core;
using Geometry.Core.UI;
using Geometry.UI.Fragments;
using Geometry.UI.Activities;


namespace Geometry.UI.Activities
{
	/// <summary>
	/// Registers the activity as the launcher and as a handler for view, edit and send intents on
	/// both file and content URIs whose path matches the .geom pattern; OnCreate reads any such
	/// data.
	/// </summary>
	[Activity (MainLauncher = true, Theme = "@style/AppTheme.Light")]
	[IntentFilter (new[] { Android.Content.Intent.ActionView, Android.Content.Intent.ActionEdit, Android.Content.Intent.ActionSend }, 
		Categories = new[] { Android.Content.Intent.CategoryDefault, Android.Content.Intent.CategoryBrowsable }, 
		DataScheme="file", 
		DataPathPattern = @".*\\.geom", 
		DataMimeType = "application/octet-stream")]
	[IntentFilter (new[] { Android.Content.Intent.ActionView, Android.Content.Intent.ActionEdit, Android.Content.Intent.ActionSend }, 
		Categories = new[] { Android.Content.Intent.CategoryDefault, Android.Content.Intent.CategoryBrowsable }, 
		DataScheme="content", 
		DataPathPattern = @".*\\.geom", 
		DataMimeType = "application/octet-stream")]
	public class MainActivity : BaseActivity, ISharedPreferencesOnSharedPreferenceChangeListener, IAppStore
	{
		// Key handed to the InAppBillingServiceConnection when it is created in OnCreate.
		const string _billingKey = @"YOUR_GOOGLE_PLAY_LICENSE_KEY";

		// ShowSettings adds the settings fragment into the view with this id, so a view carrying
		// it has to exist in the content layout.
		const int RightFrameId = 6;

		GraphPaperDocumentView _paperView;
		DocumentTools _documentTools;		
		FileMenuController _fileMenuController;
		ImagePickerController _imagePickerController;

		// Created and connected in OnCreate, then disconnected and set to null in OnDestroy, which
		// is why OnActivityResult checks it for null.
		Xamarin.InAppBilling.InAppBillingServiceConnection _billingConnection;

		// Result of the inventory query in LoadProducts; only its first entry is used.
		IList<Xamarin.InAppBilling.Product> _inappProducts;

		// Set by the purchase handler so that the next OnActivityResult clears it and runs
		// LoadPurchases once.
		bool _processBillingResult;

		// Non-null exactly while the settings fragment is shown; ShowSettings toggles on it, and
		// both CloseSettings and the fragment's Closed handler reset it.
		AppSettingsFragment _settingsFragment;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate (bundle);

			Insights.Initialize("YOUR_INSIGHTS_API_KEY", this);

			// With readAgain false, defaults from the settings XML are applied only the first
			// time; the listener then forwards later changes to OnSharedPreferenceChanged.
			Android.Preferences.PreferenceManager.SetDefaultValues(this, Resource.Xml.settings, false);
			var preferences = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(this);
			preferences.RegisterOnSharedPreferenceChangeListener(this);

			Geometry.UI.Core.Options.Settings.Instance.Preferences = preferences;

			//Create our layout in code
			var layout = new GraphPaperDocumentView(this);
			SetContentView(layout);

			_paperView = layout;

			// Restores the presets that OnSaveInstanceState stored through SavePresets.
			_paperView.LoadPresets();

			_paperView.PaperView.Click += (object sender, EventArgs e) => 
			{
				CloseSettings();
			};

			// Both controllers act on the same paper, and FileMenuController subscribes to
			// DocumentTools events in its constructor, so DocumentTools must exist first.
			_documentTools = new DocumentTools (this, _paperView.PaperView.Paper);
			_fileMenuController = new FileMenuController (this, _paperView.PaperView.Paper, _documentTools);

			Geometry.Core.FileSystem.DropboxFileSystem.Instance.InitializeWithContext(this.ApplicationContext);

			// The default document opens before the intent data is read, so a file passed in the
			// intent is opened after it.
			_documentTools.OpenDefault();

			// Registers this activity as the IAppStore, so BuyPremiumPack can be reached through
			// the app singleton.
			GeometryPadApp.Instance.Store = this;

			_billingConnection = new Xamarin.InAppBilling.InAppBillingServiceConnection (this, _billingKey);
			_billingConnection.OnConnected += OnInAppBillingConnected;
			_billingConnection.OnInAppBillingError += OnInAppBillingError;
			// Product and purchase loading waits for the OnConnected event rather than following
			// Connect directly.
			_billingConnection.Connect();

			// An incoming file is read first through the content resolver. If that throws,
			// EncodedPath is read as a local file path instead. Failures of both attempts are
			// swallowed.
			if (this.Intent.Data != null)
			{
				bool success = false;

				try
				{
					var stream = ContentResolver.OpenInputStream(this.Intent.Data);				
					byte[] buf = ReadFully(stream);
					stream.Close();

					_documentTools.OpenDocument(buf);

					success = true;
				}
				catch (Exception ex)
				{

				}

				if (!success)
				{
					try
					{
						var data = System.IO.File.ReadAllBytes(this.Intent.Data.EncodedPath);
						_documentTools.OpenDocument(data);

						success = true;
					}
					catch (Exception ex)
					{

					}
				}

				// After both open attempts, whatever their outcome, the intent's data and type are
				// blanked and its data and type extras removed; any error here is ignored.
				try
				{
					this.Intent.SetDataAndType(Android.Net.Uri.Parse(String.Empty), String.Empty);
					this.Intent.RemoveExtra("data");
					this.Intent.RemoveExtra("type");
				}
				catch (Exception ex)
				{

				}
			}

			// The pickers start other activities, and their results come back through
			// OnActivityResult, which gives the picker first claim.
			_imagePickerController = new ImagePickerController(this, _paperView.PaperView);

			_paperView.PickImage += (object sender, EventArgs e) =>
			{
				_imagePickerController.ShowImagePicker();
			};

			_paperView.PickMap += (object sender, EventArgs e) => 
			{
				_imagePickerController.ShowMapPicker();
			};
		}

		// Runs when the billing service binds. It hooks the purchase success and error handlers,
		// then awaits the product query before scanning owned purchases. Any exception, including
		// one after the await, is caught and only written to the console.
		async void OnInAppBillingConnected()
		{	
			try
			{
				_billingConnection.BillingHandler.OnProductPurchased += (response, purchase, purchaseData, purchaseSignature) => 
				{
					_processBillingResult = true;

					// Only state 0 unlocks premium with a message, but the flag set above makes
					// OnActivityResult rescan purchases whatever the state.
					if (purchase.PurchaseState == 0)
					{					
						OnPremiumPurchased();
					}
				};

				_billingConnection.BillingHandler.OnProductPurchasedError += (responseCode, sku) => 
				{
					ProcessBillingError(responseCode);
				};

				await LoadProducts();

				LoadPurchases();

			}
			catch (Exception ex)
			{
				Console.WriteLine("Failed to load list of products and purchases: " + ex.Message);
			}
		}

		// Reports billing service errors in an information dialog titled with the app name.
		void OnInAppBillingError(Xamarin.InAppBilling.InAppBillingErrorType error, string message)
		{
			AlertDialogFactory.Information(this, GeometryPadApp.Instance.Name, message, null);
		}

		// Presets are saved and the settings fragment and the view's panels are closed before the
		// base class writes the state bundle.
		protected override void OnSaveInstanceState (Bundle outState)
		{		
			_paperView.SavePresets();

			CloseSettings();

			_paperView.CloseAll();

			base.OnSaveInstanceState (outState);

		}

		// Copies a stream into a byte array in 16 KB chunks until Read returns 0. For example, a
		// 40,000-byte stream takes reads of 16,384, 16,384 and 7,232 bytes. The input is not
		// closed here; the caller does that.
		public static byte[] ReadFully(Stream input)
		{
			byte[] buffer = new byte[16 * 1024];

			using (MemoryStream ms = new MemoryStream())
			{
				int read;
				while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
				{
					ms.Write(buffer, 0, read);
				}

				return ms.ToArray();
			}
		}

		// Marks premium on the app singleton and refreshes the view. Restores from LoadPurchases
		// and the already-owned error pass false, so only a fresh purchase shows the success
		// dialog.
		void OnPremiumPurchased(bool showMessage = true)
		{
			GeometryPadApp.Instance.HasPremiumFeatures = true;
			_paperView.UpdatePremium();

			if (showMessage)
			{
				AlertDialogFactory.Information(this, GeometryPadApp.Instance.Name, Resources.GetString(Resource.String.MsgPremiumPurchaseSuccessful), null);
			}
		}

		// A response code other than 7 or 1, say 3, is shown with its number filled into the
		// failure message's format string.
		void ProcessBillingError(int responseCode)
		{
			if (responseCode == 7) // BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED
			{
				// if the item has already been purchased, handle as purchased and restored
				OnPremiumPurchased(false);
			}
			else
			if (responseCode != 1) //BILLING_RESPONSE_RESULT_USER_CANCELED
			{
				AlertDialogFactory.Information(this, GeometryPadApp.Instance.Name, 
					String.Format(Resources.GetString(Resource.String.MsgPremiumPurchaseFailed), responseCode.ToString()), null);
			}
		}

		// Does nothing until LoadProducts has stored the premium product. Success and error both
		// call complete, so the caller hears back either way. The result of BuyProduct returns
		// through OnActivityResult.
		void IAppStore.BuyPremiumPack(Action complete)
		{
			var product = GeometryPadApp.Instance.PremiumFeaturesProduct;

			if (product == null)
			{
				return;
			}

			_billingConnection.BillingHandler.OnProductPurchased += (response, purchase, purchaseData, purchaseSignature) => 
			{
				complete();
			};

			_billingConnection.BillingHandler.OnProductPurchasedError += (responseCode, sku) => 
			{
				complete();
			};

			_billingConnection.BillingHandler.BuyProduct(product);
		}

		// Clearing the field makes OnActivityResult skip billing handling; exceptions from
		// Disconnect are ignored.
		protected override void OnDestroy()
		{
			try
			{
				if (_billingConnection != null)
				{
					_billingConnection.Disconnect();
					_billingConnection = null;
				}
			}
			catch
			{
			}

			base.OnDestroy ();
		}

		// Queries the store for the one premium product ID and stores the first result on the app
		// singleton. A null or empty result leaves the product unset, which keeps BuyPremiumPack a
		// no-op. Exceptions are swallowed.
		async Task LoadProducts()
		{
			try
			{
				_inappProducts = await _billingConnection.BillingHandler.QueryInventoryAsync(
					new List<string>() { GeometryPadApp.Instance.PremiumFeaturesProductID }, 
					Xamarin.InAppBilling.ItemType.InAppPurchase
				);

				if (_inappProducts != null && _inappProducts.Count > 0)
				{
					GeometryPadApp.Instance.PremiumFeaturesProduct = _inappProducts[0];
				}
			}
			catch (Exception ex)
			{
			}		
		}

		// Scans owned in-app purchases for the premium product. State 0 grants premium silently
		// and stops the scan, while states 1 and 2 revoke it. Whenever a purchase list comes back,
		// even one with no match, premiumRestored is set to true.
		void LoadPurchases()
		{
			var purchases = _billingConnection.BillingHandler.GetPurchases(Xamarin.InAppBilling.ItemType.InAppPurchase);

			if (purchases != null)
			{
				foreach (var purchase in purchases)
				{				
					if (purchase.ProductId == GeometryPadApp.Instance.PremiumFeaturesProductID)
					{
						if (purchase.PurchaseState == 0)
						{
							OnPremiumPurchased(false);
							break;
						}
						else
						if (purchase.PurchaseState == 1 || purchase.PurchaseState == 2) // refunded or canceled
						{
							GeometryPadApp.Instance.HasPremiumFeatures = false;
							_paperView.UpdatePremium();
						}
					}
				}
			
				Geometry.UI.Core.Options.Settings.Instance.SetValue("premiumRestored", true);
			}
		}

		// Forwards every changed key to the settings singleton, which the listener registration in
		// OnCreate makes possible.
		public void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key)
		{
			Geometry.UI.Core.Options.Settings.Instance.OnChanged(key);		
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			MenuInflater.Inflate(Resource.Menu.mainmenu, menu);			

			return base.OnCreateOptionsMenu(menu);
		}

		// Undo and redo act on the paper, share and file open popups anchored at the item's own
		// view, and edit toggles settings; other ids fall through to the base class.
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
			case Resource.Id.menuUndo:
				_paperView.PaperView.Undo();			
				return true;				
			case Resource.Id.menuRedo:
				_paperView.PaperView.Redo();			
				return true;
            case Resource.Id.menuShare:
                ShowShareMenu(FindViewById(Resource.Id.menuShare));
                return true;
            case Resource.Id.menuEdit:               
                ShowSettings();
                return true;
			case Resource.Id.menuFile:
				ShowFileMenu(this.FindViewById(Resource.Id.menuFile));
                return true;
			}

			return base.OnOptionsItemSelected(item);
		}

		// The image picker sees the result first. Non-null data it did not claim goes to the file
		// menu controller; otherwise a canceled result cancels the pending file operation. Billing
		// then sees every result, and if a purchase event set _processBillingResult meanwhile,
		// purchases are reloaded once.
		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			bool imageResult = _imagePickerController.HandleActivityResult(requestCode, resultCode, data);

			if (data != null && !imageResult)
			{
				_fileMenuController.ProcessActivityResult(requestCode, data);
			}
			else if (resultCode == Result.Canceled)
			{
				_documentTools.CancelFileOperation();
			}
				
			base.OnActivityResult (requestCode, resultCode, data);

			if (_billingConnection != null && _billingConnection.BillingHandler != null)
			{
				_billingConnection.BillingHandler.HandleActivityResult (requestCode, resultCode, data);

			}

		

			if (_processBillingResult)
			{
				_processBillingResult = false;
				LoadPurchases();
			}
		}

		protected override void OnPause()
		{
			// Document changes are saved each time the activity pauses.
			_documentTools.SaveChanges(null, false);

			base.OnPause ();
		}

		protected override void OnResume()
		{
			base.OnResume ();
		}

		public override void OnConfigurationChanged(Configuration newConfig)
		{			
			base.OnConfigurationChanged (newConfig);	
		}

        static bool _welcomed = false;
              
		// When no fragment is shown, it is added to the right frame on the back stack and the
		// paper is tinted, and its Closed event removes the tint and clears the field; a second
		// call closes it instead.
		private void ShowSettings()
		{
            if (_settingsFragment == null)
            {
				_settingsFragment = new AppSettingsFragment();			
 
                var transaction = this.FragmentManager.BeginTransaction();
				transaction.AddToBackStack (null);
				transaction.SetTransition(Android.App.FragmentTransit.FragmentOpen);
				transaction.Add(RightFrameId, _settingsFragment).Commit();

				_paperView.ShowTint(true);

				_settingsFragment.Closed += (sender, e) => 
				{
					_paperView.ShowTint(false);
					_settingsFragment = null;
				};
            }
			else
			{
				CloseSettings();
			}
		}

		// Removes the fragment, pops the back-stack entry that ShowSettings pushed, and clears the
		// field, so a repeated call does nothing.
		private void CloseSettings()
		{
			if (_settingsFragment != null)
			{
				var transaction = this.FragmentManager.BeginTransaction();
				transaction.Remove(_settingsFragment);
				transaction.SetTransition(Android.App.FragmentTransit.FragmentFade);
				transaction.Commit();

				this.FragmentManager.PopBackStack();

				_settingsFragment = null;
			}
		}

		private void ShowShareMenu(View view)
		{
			var popupMenu = new PopupMenu(this, view);			
			popupMenu.MenuInflater.Inflate(Resource.Menu.sharemenu, popupMenu.Menu);

			// The PDF option is visible only on KitKat (API 19) or newer.
			popupMenu.Menu.FindItem(Resource.Id.menuSharePDF).SetVisible(Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat);

			popupMenu.MenuItemClick += (sender, e) =>  
			{
				// Every share format requires premium; without it, any item only shows the
				// premium-required alert.
				if (GeometryPadApp.Instance.HasPremiumFeatures)
				{
					switch (e.Item.ItemId)
					{
					case Resource.Id.menuShareImage:
						ShareTools.ShareAsImage (this, _paperView.PaperView, GetSharedFileName("png"));
						break;
					case Resource.Id.menuShareDocument:
						ShareTools.ShareAsDocument (this, _paperView.PaperView, GetSharedFileName("geom"));
						break;
					case Resource.Id.menuSharePDF:				
						ShareTools.ShareAsPDF(this, _paperView.PaperView, GetSharedFileName("pdf"));				
						break;

					case Resource.Id.menuShareSVG:				
						ShareTools.ShareAsSVG (this, _paperView.PaperView, GetSharedFileName("svg"));
						break;
					}
				}
				else
				{
					GeometryPadApp.Instance.ShowPremiumRequiredAlert(this);
				}
			};

			popupMenu.Show ();
		}

		// Uses the open document's name, or "document" when no file is open, so an unsaved PNG
		// share is named document.png.
		private string GetSharedFileName(string ext)
		{
			string name = _documentTools.HasFileOpened ?  _documentTools.DocumentName : "document";
			name += "." + ext;

			return name;
		}

		private void ShowFileMenu(View view)
		{
			var popupMenu = new PopupMenu(this, view);			
			popupMenu.MenuInflater.Inflate(Resource.Menu.filemenu, popupMenu.Menu);

			popupMenu.MenuItemClick += (sender, e) =>  
			{
				switch (e.Item.ItemId)
				{
				case Resource.Id.menuCreateNew:
					_fileMenuController.CreateNew();
					break;
				case Resource.Id.menuSaveAs:
					_fileMenuController.ShowSaveAs();
					break;
				case Resource.Id.menuOpen:
					_fileMenuController.ShowOpenFile();
					break;
				case Resource.Id.menuDeleteFile:
					_fileMenuController.DeleteFile();
					break;					
				case Resource.Id.menuFAQ:
					OpenUrl(GeometryPadApp.Instance.FAQUrl);				
					break;
				case Resource.Id.menuSendFeedback:
					SendFeedback();				
					break;
				case Resource.Id.menuAbout:
					AlertDialogFactory.Information(view.Context, Resource.String.MenuAbout, GeometryPadApp.Instance.About, null);
					break;
				}
			};

			popupMenu.Show ();
		}	

		private void OpenUrl(string url)
		{
			var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
			StartActivity(intent);
		}

		// Prefills an email to the feedback address, with the app name and version in the subject
		// and the OS release and device model in the body.
		private void SendFeedback()
		{
			var intent = new Intent(Intent.ActionSend);
			string[] recipients = new[]{ GeometryPadApp.Instance.FeedbackEmail };
			intent.PutExtra (Intent.ExtraEmail, recipients);
			intent.PutExtra (Intent.ExtraSubject, GeometryPadApp.Instance.Name + " Feedback for v" + GeometryPadApp.Instance.Version);
			intent.SetType ("plain/text");
			intent.PutExtra (Intent.ExtraText, "\n\nOS: " + Build.VERSION.Release + "\nDevice: " + Build.Model);
			StartActivity (intent);
		}
	}
}
