/*
 * Shows the list of record modules that can be submitted, lets the user tick modules one by one or
 * all at once, and after a Yes/No confirmation submits each ticked module through that module's
 * service. OnCreate builds the row list and hands it to the adapter. OnViewCreated then binds the
 * views and fills the list if it is empty. The fragment keeps the check-all box in step with the
 * rows in both directions, and UpdatedAllChecked changes the box without going back into the rows.
 * After changing rows in place, the fragment tells the adapter so it redraws them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using CALBETOR.Mobile.FL.Android.Adapters.SubmitMenu;
using CALBETOR.Mobile.FL.Android.Fragments.AbstractFragments;
using CALBETOR.Mobile.FL.Android.Fragments.Common;
using CALBETOR.Mobile.FL.Android.Services.SubmitMenu;
using CALBETOR.Mobile.FL.Android.Services.TimeCard;
using CALBETOR.Mobile.FL.Android.Services.CloudEquipment;
using CALBETOR.Mobile.FL.Android.Services.Materials;
using CALBETOR.Mobile.FL.Android.Services.Notes;
using CALBETOR.Mobile.FL.Android.Services.Weather;
using CALBETOR.Mobile.FL.Android.Services.QuantityComplete;
using CALBETOR.Mobile.FL.Android.Services.RFCService;
using CALBETOR.Mobile.FL.Android.Services.PurchaseOrders;
using CALBETOR.Mobile.FL.Android.Services.Expense;
using CALBETOR.Mobile.FL.Android.ViewModels.SubmitRecords;

namespace CALBETOR.Mobile.FL.Android.Fragments.SubmitRecords
{
	public class SubmitRecordsFragment : BaseFragment
	{
		/// <summary>
		/// There is one service per module that can be submitted, and SubmitButton_Click picks
		/// among them by the row's Id.
		/// </summary>
		[ServiceDependency]
		private ISubmitMenuService _submitMenuService;
		[ServiceDependency]
		private ITimeCardService _timecardService;
		[ServiceDependency]
		private IEquipmentService _equipmentService;
		[ServiceDependency]
		private IMaterialService _materialService;
		[ServiceDependency]
		private INoteService _noteService;
		[ServiceDependency]
		private IWeatherService _weatherService;
		[ServiceDependency]
		private IQuantityCompleteService _quantityCompleteService;
		[ServiceDependency]
		private IRFCService _rfcService;
		[ServiceDependency]
		private IPurchaseOrderService _purchaseOrderService;
		[ServiceDependency]
		private IExpenseService _expenseService;

		private CheckBox _checkAll;
		private Button _submitButton;
		private RecyclerView _recyclerView;
		private SubmitMenuAdapter _adapter;

		/// <summary>
		/// Created once in OnCreate, then cleared and refilled by ReloadItemListAsync. Each row's
		/// IsChecked and IsSubmitted are changed in place rather than by replacing rows.
		/// </summary>
		private List<SubmitItemViewModel> _itemList;

		/// <summary>
		/// Raised after any single row is toggled through the adapter, before the check-all box is
		/// synced again. It always carries EventArgs.Empty, so listeners learn only that something
		/// changed, not which row.
		/// </summary>
		public event EventHandler OnItemChecked;

		public static SubmitRecordsFragment NewInstance()
		{
			// A retained fragment keeps its instance across configuration changes, so the list and
			// adapter made in OnCreate carry over to the new view.
			return new SubmitRecordsFragment { RetainInstance = true, Arguments = new Bundle() };
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			_itemList = new List<SubmitItemViewModel>();

			_adapter = new SubmitMenuAdapter(_itemList);
			_adapter.OnItemChecked += Adapter_OnItemChecked;
		}

		/// <summary>
		/// The list is cleared before the fetch is awaited. If the fetch fails, the list stays
		/// empty and the adapter is not notified.
		/// </summary>
		private async Task ReloadItemListAsync()
		{
			_itemList.Clear();
			_itemList.AddRange(await _submitMenuService.GetSubmitModulesListAsync());
			_adapter.NotifyDataSetChanged();
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			return CreateViewSwitcher(inflater.Inflate(Resource.Layout.fragment_submit_records, container, false));
		}

		public override async void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

			SetViews(view);

			// With RetainInstance, the list and adapter survive a configuration change. The list
			// is only fetched when no rows are held, so a retained instance reuses its rows.
			if (savedInstanceState == null || _itemList.Count == 0)
			{
				await LoadAsync(async () => { await ReloadItemListAsync(); });
			}
		}
		
		/// <summary>
		/// Runs for each new view. Handlers go onto the new widgets, but the same adapter, and so
		/// the same rows, is attached again.
		/// </summary>
		public void SetViews(View view)
		{
			_checkAll = view.FindViewById<CheckBox>(Resource.Id.ckAll);
			_checkAll.Text = Resources.GetString(Resource.String.Records_Submit_All);
			_checkAll.CheckedChange += CheckAll_CheckedChange;
			
			_submitButton = view.FindViewById<Button>(Resource.Id.btnSubmit);
			_submitButton.Text = Resources.GetString(Resource.String.Records_Submit);
			_submitButton.Click += SubmitButton_Click;

			_recyclerView = view.FindViewById<RecyclerView>(Resource.Id.rvSubmitMenu);
			_recyclerView.SetLayoutManager(new LinearLayoutManager(Context));
			_recyclerView.AddItemDecoration(new DividerItemDecoration(Context, DividerItemDecoration.Vertical));
			_recyclerView.SetAdapter(_adapter);
		}

		private void SubmitButton_Click(object sender, EventArgs e)
		{
			// The ticked rows are collected when the button is clicked. The confirm callback
			// submits this collection, so ticking other rows while the dialog is open does not add
			// them.
			var selectedModules = _itemList.Where(x => x.IsChecked == true).ToList();
			var errorCount = 0;
			if (selectedModules.Any())
			{
				var dialog = GenericDialogFragment.NewInstance(Resources.GetString(Resource.String.Records_Submit), Resources.GetString(Resource.String.Records_Submit_Confirm),
					Resources.GetString(Resource.String.Yes), Resources.GetString(Resource.String.No));
				dialog.OnPositiveButtonClick += async (s, args) =>
				{
					await LoadAsync(async () =>
					{
						//reset all the values to null before submitting
						_itemList.ForEach(x => x.IsSubmitted = null);

						// Modules are submitted one after another, each awaited before the next. A
						// failed module does not stop the rest. A module Id with no matching case
						// leaves IsSubmitted null and IsChecked unchanged, and it is not counted
						// as an error.
						foreach (var module in selectedModules)
						{
							switch (module.Id)
							{
								case Resource.Id.tvTimeCard:
									module.IsSubmitted = await _timecardService.SubmitAllTimeCardsAsync();
									// Only an explicit false counts as a failure; true or null
									// unticks the row. For example, results true, null, false give
									// errorCount 1: the first two rows are unticked and the third
									// stays ticked for a retry.
									if (module.IsSubmitted.HasValue && module.IsSubmitted == false)
									{
										errorCount++;
									}
									else
									{
										module.IsChecked = false;
									}
									break;
								case Resource.Id.tvExpense:
									module.IsSubmitted = await _expenseService.SubmitAllExpensesAsync();
									if (module.IsSubmitted.HasValue && module.IsSubmitted == false)
									{
										errorCount++;
									}
									else
									{
										module.IsChecked = false;
									}
									break;
								case Resource.Id.tvEquipment:
									module.IsSubmitted = await _equipmentService.SubmitAllEquipmentAsync();
									if (module.IsSubmitted.HasValue && module.IsSubmitted == false)
									{
										errorCount++;
									}
									else
									{
										module.IsChecked = false;
									}
									break;
								case Resource.Id.tvMaterial:
									module.IsSubmitted = await _materialService.SubmitAllMaterialsAsync();
									if (module.IsSubmitted.HasValue && module.IsSubmitted == false)
									{
										errorCount++;
									}
									else
									{
										module.IsChecked = false;
									}
									break;
								case Resource.Id.tvPurchaseOrder:
									module.IsSubmitted = await _purchaseOrderService.SubmitAllPOHeadersAsync();
									if (module.IsSubmitted.HasValue && module.IsSubmitted == false)
									{
										errorCount++;
									}
									else
									{
										module.IsChecked = false;
									}
									break;
								case Resource.Id.tvNote:
									module.IsSubmitted = await _noteService.SubmitAllNotesAsync();
									if (module.IsSubmitted.HasValue && module.IsSubmitted == false)
									{
										errorCount++;
									}
									else
									{
										module.IsChecked = false;
									}
									break;
								case Resource.Id.tvWeather:
									module.IsSubmitted = await _weatherService.SubmitAllWeatherAsync();
									if (module.IsSubmitted.HasValue && module.IsSubmitted == false)
									{
										errorCount++;
									}
									else
									{
										module.IsChecked = false;
									}
									break;
								case Resource.Id.tvQuantityComplete:
									module.IsSubmitted = await _quantityCompleteService.SubmitAllQuantityCompleteAsync();
									if (module.IsSubmitted.HasValue && module.IsSubmitted == false)
									{
										errorCount++;
									}
									else
									{
										module.IsChecked = false;
									}
									break;
								case Resource.Id.tvRFC:
									module.IsSubmitted = await _rfcService.SubmitAllRFCAsync();
									if (module.IsSubmitted.HasValue && module.IsSubmitted == false)
									{
										errorCount++;
									}
									else
									{
										module.IsChecked = false;
									}
									break;
							}
						}

						// Success needs every submitted module to have returned something other
						// than false. On error the check-all box is left as it was, and the failed
						// rows stay ticked.
						if (errorCount == 0)
						{
							Toast.MakeText(global::Android.App.Application.Context, Resource.String.Records_Submit_Success, ToastLength.Long).Show();
							// Clearing the box through UpdatedAllChecked keeps
							// CheckAll_CheckedChange from running and rewriting every row.
							UpdatedAllChecked(false);
						}
						else
						{
							Toast.MakeText(global::Android.App.Application.Context, Resource.String.Records_Submit_Error, ToastLength.Long).Show();
						}

						// A full redraw is needed because IsSubmitted was reset on every row, not
						// only on the submitted ones.
						_adapter.NotifyDataSetChanged();
					});
				};
				dialog.Show(FragmentManager, GetString(Resource.String.Records_Submit));
			}
			else
			{
				// With nothing ticked, no dialog is shown and no service is called.
				Toast.MakeText(global::Android.App.Application.Context, CALBETOR.Mobile.FL.Android.Resource.String.Records_Submit_Empty_Error, ToastLength.Long).Show();
			}
		}

		/// <summary>
		/// Sets only the box's state and leaves the rows alone. For example, once all three rows
		/// are ticked, the box shows ticked without looping back through the rows.
		/// </summary>
		private void UpdatedAllChecked(bool isChecked)
		{
			//remove event so that you don't get into an infinite loop
			_checkAll.CheckedChange -= CheckAll_CheckedChange;
			_checkAll.Checked = isChecked;
			_checkAll.CheckedChange += CheckAll_CheckedChange;
		}

		/// <summary>
		/// Runs only for real toggles of the box, because UpdatedAllChecked detaches it. It copies
		/// the box's state onto every row, then redraws the whole list.
		/// </summary>
		private void CheckAll_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			//check all list items to true
			if (e.IsChecked)
			{
				foreach (SubmitItemViewModel item in _itemList)
				{
					item.IsChecked = true;
				}
			}

			//uncheck all list itmes to false
			if (e.IsChecked == false)
			{
				foreach (SubmitItemViewModel item in _itemList)
				{
					item.IsChecked = false;
				}
			}

			_adapter.NotifyDataSetChanged();
		}

		/// <summary>
		/// The order here is: tell listeners, sync the box, then redraw the one row. With three
		/// rows all ticked, unticking one makes All false, which clears the box without unticking
		/// the other two.
		/// </summary>
		private void Adapter_OnItemChecked(object sender, SubmitItemViewModel module)
		{
			OnItemChecked?.Invoke(sender, EventArgs.Empty);
			UpdatedAllChecked(_itemList.All(x => x.IsChecked));
			_adapter.NotifyItemChanged(_itemList.IndexOf(module));
		}
	}
}
