namespace CALBETOR.Mobile.FL.Android {
    public partial class Resource {
        public partial class Id {
                    public const int about_releasenote_details_progressbar = 2131296283;
                    
                    public const int about_releasenote_details_viewswitcher = 2131296284;
                    
                    public const int about_textview_attributions = 2131296285;
                    
                    public const int about_textview_releasenotes = 2131296286;
                    
                    public const int about_textview_userguide = 2131296287;
                    
                    public const int about_textview_version = 2131296288;
                    
                    public const int accessoryview_formfield = 2131296289;
                    
                    public const int action0 = 2131296290;
                    
                    public const int actions = 2131296324;
                    
                    public const int action_bar = 2131296291;
                    
                    public const int action_bar_activity_content = 2131296292;
                    
                    public const int action_bar_container = 2131296293;
                    
                    public const int action_bar_root = 2131296294;
                    
                    public const int action_bar_spinner = 2131296295;
                    
                    public const int action_bar_subtitle = 2131296296;
                    
                    public const int action_bar_title = 2131296297;
                    
                    public const int action_clear_default = 2131296298;
                    
                    public const int action_clockout = 2131296299;
                    
                    public const int action_container = 2131296300;
                    
                    public const int action_context_bar = 2131296301;
                    
                    public const int action_divider = 2131296302;
                    
                    public const int action_geotagging_clear_default = 2131296303;
                    
                    public const int action_geotagging_save_as_default = 2131296304;
                    
                    public const int action_image = 2131296305;
                    
                    public const int action_manage_groups = 2131296306;
                    
                    public const int action_menu_divider = 2131296307;
                    
                    public const int action_menu_presenter = 2131296308;
                    
                    public const int action_mode_bar = 2131296309;
                    
                    public const int action_mode_bar_stub = 2131296310;
                    
                    public const int action_mode_close_button = 2131296311;
                    
                    public const int action_notes_clear_default = 2131296312;
                    
                    public const int action_notes_save_as_default = 2131296313;
                    
                    public const int action_po_clear_default = 2131296314;
                    
                    public const int action_po_save_as_default = 2131296315;
                    
                    public const int action_save_as_default = 2131296316;
                    
                    public const int action_select_all = 2131296317;
                    
                    public const int action_select_approved = 2131296318;
                    
                    public const int action_select_none = 2131296319;
                    
                    public const int action_select_rejected = 2131296320;
                    
                    public const int action_select_unreviewed = 2131296321;
                    
                    public const int action_switch = 2131296322;
                    
                    public const int action_text = 2131296323;
                    
                    public const int activity_chooser_view_content = 2131296325;
                    
                    public const int add = 2131296326;
                    
                    public const int add_material_layout = 2131296327;
                    
                    public const int add_purchase_order_layout = 2131296328;
                    
                    public const int adjust_height = 2131296329;
                    
                    public const int adjust_width = 2131296330;
                    
                    public const int alertTitle = 2131296331;
                    
                    public const int all = 2131296332;
                    
                    public const int ALT = 2131296256;
                    
                    public const int always = 2131296333;
                    
                    public const int amu_text = 2131296334;
                    
                    public const int appbarlayout_employee_selection = 2131296335;
                    
                    public const int appbarlayout_expense_fragment = 2131296336;
                    
                    public const int appbarlayout_expense_image_activity = 2131296337;
                    
                    public const int appbarlayout_itemlist_activity = 2131296338;
                    
                    public const int appbarlayout_material_item_selection = 2131296339;
                    
                    public const int appbarlayout_note_fragment = 2131296340;
                    
                    public const int appbarlayout_po_details_framgment = 2131296341;
                    
                    public const int appbarlayout_purchaseorder_item_selection = 2131296343;
                    
                    public const int appbarlayout_purchase_order_fragment = 2131296342;
                    
                    public const int appbarlayout_timecardhours_activity = 2131296345;
                    
                    public const int appbarlayout_timecard_fragment = 2131296344;
                    
                    public const int appcompatimagebutton_formfield = 2131296346;
                    
                    public const int async = 2131296347;
                    
                    public const int auto = 2131296348;
                    
                    public const int background_image = 2131296349;
                    
                    public const int beginning = 2131296350;
                    
                    public const int blocking = 2131296351;
                    
                    public const int bottom = 2131296352;
                    
                    public const int buttonPanel = 2131296353;
                    
                    public const int button_accessory = 2131296354;
                    
                    public const int button_add_images = 2131296355;
                    
                    public const int button_cancel = 2131296356;
                    
                    public const int button_cancel_add_images = 2131296357;
                    
                    public const int button_cancel_location_button = 2131296358;
                    
                    public const int button_cancel_radius_button = 2131296359;
                    
                    public const int button_clockin_details_pin = 2131296360;
                    
                    public const int button_clockinout_add_cancel = 2131296361;
                    
                    public const int button_clockinout_add_clockin = 2131296362;
                    
                    public const int button_clockinout_add_switch = 2131296363;
                    
                    public const int button_clockinout_view_new = 2131296364;
                    
                    public const int button_clockinout_view_review = 2131296365;
                    
                    public const int button_clockout_details_pin = 2131296366;
                    
                    public const int button_edit_location_button = 2131296367;
                    
                    public const int button_employee_selection_save = 2131296368;
                    
                    public const int button_environmentswitcher_cancel = 2131296369;
                    
                    public const int button_environmentswitcher_save = 2131296370;
                    
                    public const int button_equipment_add_cancel = 2131296371;
                    
                    public const int button_equipment_add_save = 2131296372;
                    
                    public const int button_equipment_view_cancel = 2131296373;
                    
                    public const int button_equipment_view_review = 2131296374;
                    
                    public const int button_equipment_view_submit = 2131296375;
                    
                    public const int button_expense_add_cancel = 2131296376;
                    
                    public const int button_expense_add_save = 2131296377;
                    
                    public const int button_expense_tracking_view_cancel = 2131296378;
                    
                    public const int button_expense_tracking_view_review = 2131296379;
                    
                    public const int button_expense_tracking_view_submit = 2131296380;
                    
                    public const int button_finish_add_images = 2131296381;
                    
                    public const int button_geotaging_cancel_button = 2131296382;
                    
                    public const int button_geotaging_criteria_set_location = 2131296383;
                    
                    public const int button_geotaging_report_button = 2131296384;
                    
                    public const int button_geotaging_report_buttons_layout = 2131296385;
                    
                    public const int button_group_add_cancel = 2131296386;
                    
                    public const int button_group_add_next = 2131296387;
                    
                    public const int button_group_members_addedit_cancel = 2131296388;
                    
                    public const int button_group_members_addedit_save = 2131296389;
                    
                    public const int button_group_members_select_cancel = 2131296390;
                    
                    public const int button_group_members_select_save = 2131296391;
                    
                    public const int button_item_selection_cancel = 2131296392;
                    
                    public const int button_item_selection_done = 2131296393;
                    
                    public const int button_itemlistdialog_cancel = 2131296394;
                    
                    public const int button_jobfiles_add_addfile = 2131296395;
                    
                    public const int button_jobfiles_add_cancel = 2131296396;
                    
                    public const int button_jobfiles_add_save = 2131296397;
                    
                    public const int button_lock_location_button = 2131296398;
                    
                    public const int button_login_signin = 2131296399;
                    
                    public const int button_material_add_cancel = 2131296400;
                    
                    public const int button_material_add_save = 2131296401;
                    
                    public const int button_material_item_selection_cancel = 2131296402;
                    
                    public const int button_material_item_selection_save = 2131296403;
                    
                    public const int button_material_item_validation_cancel = 2131296404;
                    
                    public const int button_material_item_validation_done = 2131296405;
                    
                    public const int button_material_view_cancel = 2131296406;
                    
                    public const int button_material_view_review = 2131296407;
                    
                    public const int button_material_view_submit = 2131296408;
                    
                    public const int button_multiitemlistdialog_save = 2131296409;
                    
                    public const int button_note_add_cancel = 2131296410;
                    
                    public const int button_note_add_save = 2131296411;
                    
                    public const int button_note_view_cancel = 2131296412;
                    
                    public const int button_note_view_review = 2131296413;
                    
                    public const int button_note_view_submit = 2131296414;
                    
                    public const int button_po_cancel = 2131296415;
                    
                    public const int button_po_detail_add_item_button = 2131296416;
                    
                    public const int button_po_detail_cancel = 2131296417;
                    
                    public const int button_po_detail_done = 2131296418;
                    
                    public const int button_po_save = 2131296419;
                    
                    public const int button_po_view_cancel = 2131296420;
                    
                    public const int button_po_view_review = 2131296421;
                    
                    public const int button_po_view_submit = 2131296422;
                    
                    public const int button_purchaseorder_add_item_button = 2131296423;
                    
                    public const int button_purchaseorder_item_detail_cancel = 2131296424;
                    
                    public const int button_purchaseorder_item_detail_done = 2131296425;
                    
                    public const int button_purchaseorder_item_selection_cancel = 2131296426;
                    
                    public const int button_purchaseorder_item_selection_next = 2131296427;
                    
                    public const int button_purchaseorder_item_selection_save = 2131296428;
                    
                    public const int button_quantitycomplete_add_cancel = 2131296429;
                    
                    public const int button_quantitycomplete_add_save = 2131296430;
                    
                    public const int button_quantitycomplete_view_cancel = 2131296431;
                    
                    public const int button_quantitycomplete_view_review = 2131296432;
                    
                    public const int button_quantitycomplete_view_submit = 2131296433;
                    
                    public const int button_radius_location_button = 2131296434;
                    
                    public const int button_rfc_add_cancel = 2131296435;
                    
                    public const int button_rfc_add_save = 2131296436;
                    
                    public const int button_rfc_view_cancel = 2131296437;
                    
                    public const int button_rfc_view_review = 2131296438;
                    
                    public const int button_rfc_view_submit = 2131296439;
                    
                    public const int button_save_radius_button = 2131296440;
                    
                    public const int button_send_database = 2131296441;
                    
                    public const int button_signature_review_submit = 2131296442;
                    
                    public const int button_signature_signature_pad_done = 2131296443;
                    
                    public const int button_submit_menu = 2131296444;
                    
                    public const int button_timecard_add_cancel = 2131296445;
                    
                    public const int button_timecard_add_save = 2131296446;
                    
                    public const int button_timecard_approvals_review_cancel = 2131296447;
                    
                    public const int button_timecard_approvals_review_submit = 2131296448;
                    
                    public const int button_timecard_approvals_view_review = 2131296449;
                    
                    public const int button_timecard_hours_cancel = 2131296450;
                    
                    public const int button_timecard_hours_save = 2131296451;
                    
                    public const int button_timecard_rejections_manage_delete = 2131296452;
                    
                    public const int button_timecard_rejections_manage_submit = 2131296453;
                    
                    public const int button_timecard_rejections_view_delete = 2131296454;
                    
                    public const int button_timecard_rejections_view_submit = 2131296455;
                    
                    public const int button_timecard_view_cancel = 2131296456;
                    
                    public const int button_timecard_view_review = 2131296457;
                    
                    public const int button_timecard_view_submit = 2131296458;
                    
                    public const int button_update_required_view_update = 2131296459;
                    
                    public const int button_update_required_view_website = 2131296460;
                    
                    public const int button_weather_add_cancel = 2131296461;
                    
                    public const int button_weather_add_save = 2131296462;
                    
                    public const int button_weather_view_cancel = 2131296463;
                    
                    public const int button_weather_view_review = 2131296464;
                    
                    public const int button_weather_view_submit = 2131296465;
                    
                    public const int cancel_action = 2131296466;
                    
                    public const int caption = 2131296467;
                    
                    public const int cardview_dashboard_customize_background = 2131296468;
                    
                    public const int cardview_dashboard_customize_foreground = 2131296469;
                    
                    public const int cardview_dashboard_item_background = 2131296470;
                    
                    public const int cardview_dashboard_item_foreground = 2131296471;
                    
                    public const int cardview_geotagging_places_searchview = 2131296472;
                    
                    public const int cardview_geotagging_report_employee_searchview = 2131296473;
                    
                    public const int cardview_itemlistdialog_searchview = 2131296474;
                    
                    public const int cardview_jobFiles = 2131296475;
                    
                    public const int cardview_multiitemlistdialog_searchview = 2131296476;
                    
                    public const int cardview_payperiod_listdialog_searchview = 2131296477;
                    
                    public const int cardview_progressbarview = 2131296478;
                    
                    public const int cautionMessage = 2131296479;
                    
                    public const int center = 2131296480;
                    
                    public const int center_horizontal = 2131296481;
                    
                    public const int center_vertical = 2131296482;
                    
                    public const int checkbox = 2131296483;
                    
                    public const int checkbox_accessory = 2131296484;
                    
                    public const int checkbox_equipment_view_child = 2131296485;
                    
                    public const int checkbox_equipment_view_group = 2131296486;
                    
                    public const int checkbox_expandablecustomoptions_select_all = 2131296487;
                    
                    public const int checkbox_expense_approval_view_child = 2131296488;
                    
                    public const int checkbox_expense_tracking_view_child = 2131296489;
                    
                    public const int checkbox_expense_tracking_view_group = 2131296490;
                    
                    public const int checkbox_material_view_child = 2131296491;
                    
                    public const int checkbox_material_view_group = 2131296492;
                    
                    public const int checkbox_multiitemlist_child = 2131296493;
                    
                    public const int checkbox_note_view_child = 2131296494;
                    
                    public const int checkbox_note_view_group = 2131296495;
                    
                    public const int checkbox_po_view_child = 2131296496;
                    
                    public const int checkbox_po_view_group = 2131296497;
                    
                    public const int checkbox_quantitycomplete_view_child = 2131296498;
                    
                    public const int checkbox_quantitycomplete_view_group = 2131296499;
                    
                    public const int checkbox_rfc_view_child = 2131296500;
                    
                    public const int checkbox_rfc_view_group = 2131296501;
                    
                    public const int checkbox_timecard_approval_review_child = 2131296502;
                    
                    public const int checkbox_timecard_approval_review_group = 2131296503;
                    
                    public const int checkbox_timecard_approval_view_child = 2131296504;
                    
                    public const int checkbox_timecard_approval_view_group = 2131296505;
                    
                    public const int checkbox_timecard_rejection_view_child = 2131296506;
                    
                    public const int checkbox_timecard_rejection_view_group = 2131296507;
                    
                    public const int checkbox_timecard_view_child = 2131296508;
                    
                    public const int checkbox_timecard_view_group = 2131296509;
                    
                    public const int checkbox_weather_view_child = 2131296510;
                    
                    public const int checkbox_weather_view_group = 2131296511;
                    
                    public const int chronometer = 2131296512;
                    
                    public const int clear_label = 2131296513;
                    
                    public const int clip_horizontal = 2131296514;
                    
                    public const int clip_vertical = 2131296515;
                    
                    public const int collapseActionView = 2131296516;
                    
                    public const int container = 2131296517;
                    
                    public const int contentPanel = 2131296518;
                    
                    public const int coordinator = 2131296519;
                    
                    public const int costCodeLabel = 2131296520;
                    
                    public const int CTRL = 2131296257;
                    
                    public const int custom = 2131296521;
                    
                    public const int customPanel = 2131296522;
                    
                    public const int dark = 2131296523;
                    
                    public const int decor_content_parent = 2131296524;
                    
                    public const int default_activity_button = 2131296525;
                    
                    public const int design_bottom_sheet = 2131296526;
                    
                    public const int design_menu_item_action_area = 2131296527;
                    
                    public const int design_menu_item_action_area_stub = 2131296528;
                    
                    public const int design_menu_item_text = 2131296529;
                    
                    public const int design_navigation_view = 2131296530;
                    
                    public const int disableHome = 2131296531;
                    
                    public const int DisclaimerLayout = 2131296258;
                    
                    public const int DisclaimerText = 2131296259;
                    
                    public const int drawerlayout_navigation = 2131296532;
                    
                    public const int edit_expense_vote_status_relative_layout = 2131296533;
                    
                    public const int edit_query = 2131296534;
                    
                    public const int editimageactivity_appbar = 2131296535;
                    
                    public const int editimageactivity_framelayout = 2131296536;
                    
                    public const int edittext_expenseimage_add_note = 2131296537;
                    
                    public const int edittext_generic_input = 2131296538;
                    
                    public const int edittext_jobfile_add_note = 2131296539;
                    
                    public const int edittext_material_item_validation_quantity = 2131296540;
                    
                    public const int EmployeeSignatureLabel = 2131296260;
                    
                    public const int emptyview_expandablelistview_progressable = 2131296541;
                    
                    public const int end = 2131296542;
                    
                    public const int end_padder = 2131296543;
                    
                    public const int enterAlways = 2131296544;
                    
                    public const int enterAlwaysCollapsed = 2131296545;
                    
                    public const int equipment_tablayout = 2131296546;
                    
                    public const int equipment_viewpager = 2131296547;
                    
                    public const int exitUntilCollapsed = 2131296548;
                    
                    public const int expand_activities_button = 2131296549;
                    
                    public const int expandablecustomoptions_expandableprogressablelistview = 2131296550;
                    
                    public const int expandablelistview_clockinout_view = 2131296551;
                    
                    public const int expandablelistview_equipment_view = 2131296552;
                    
                    public const int expandablelistview_expandablelistview_progressable = 2131296553;
                    
                    public const int expandablelistview_expense_tracking_view = 2131296554;
                    
                    public const int expandablelistview_itemlistdialog = 2131296555;
                    
                    public const int expandablelistview_jobFiles = 2131296556;
                    
                    public const int expandablelistview_jobfiles_view = 2131296557;
                    
                    public const int expandablelistview_material_view = 2131296558;
                    
                    public const int expandablelistview_multiitemlistdialog = 2131296559;
                    
                    public const int expandablelistview_navigation_menu = 2131296560;
                    
                    public const int expandablelistview_note_view = 2131296561;
                    
                    public const int expandablelistview_po_view = 2131296562;
                    
                    public const int expandablelistview_quantitycomplete_view = 2131296563;
                    
                    public const int expandablelistview_rfc_view = 2131296564;
                    
                    public const int expandablelistview_system_log_detail_view = 2131296565;
                    
                    public const int expandablelistview_timecard_approvals_review = 2131296566;
                    
                    public const int expandablelistview_timecard_approvals_view = 2131296567;
                    
                    public const int expandablelistview_timecard_rejections_view = 2131296568;
                    
                    public const int expandablelistview_timecard_view = 2131296569;
                    
                    public const int expandablelistview_weather_view = 2131296570;
                    
                    public const int expanded_menu = 2131296571;
                    
                    public const int expense_approvals_edit_miles_button = 2131296572;
                    
                    public const int fill = 2131296573;
                    
                    public const int fill_horizontal = 2131296574;
                    
                    public const int fill_vertical = 2131296575;
                    
                    public const int @fixed = 2131296576;
                    
                    public const int floatingactionbutton_add_expense_image = 2131296577;
                    
                    public const int floatingactionbutton_done_expense_image = 2131296578;
                    
                    public const int floatingactionbutton_edit_expense_view_attachment = 2131296579;
                    
                    public const int floatingactionbutton_expense_add_attachment = 2131296580;
                    
                    public const int floatingactionbutton_group_manage_add = 2131296581;
                    
                    public const int floatingactionbutton_group_view_edit = 2131296582;
                    
                    public const int floatingactionbutton_jobfiles_view_add = 2131296583;
                    
                    public const int floatingactionbutton_minus_emp = 2131296584;
                    
                    public const int floatingactionbutton_minus_pp = 2131296585;
                    
                    public const int floatingactionbutton_plus_emp = 2131296586;
                    
                    public const int floatingactionbutton_plus_pp = 2131296587;
                    
                    public const int floatingactionbutton_system_log_view_delete = 2131296588;
                    
                    public const int floatingactionbutton_timecard_approvals_manage_approve = 2131296589;
                    
                    public const int floatingactionbutton_timecard_approvals_manage_menu_close = 2131296590;
                    
                    public const int floatingactionbutton_timecard_approvals_manage_menu_open = 2131296591;
                    
                    public const int floatingactionbutton_timecard_approvals_manage_reject = 2131296592;
                    
                    public const int floatingactionbutton_timecard_approvals_manage_unreview = 2131296593;
                    
                    public const int floatingactionbutton_timecard_approvals_view_approve = 2131296594;
                    
                    public const int floatingactionbutton_timecard_approvals_view_menu_close = 2131296595;
                    
                    public const int floatingactionbutton_timecard_approvals_view_menu_open = 2131296596;
                    
                    public const int floatingactionbutton_timecard_approvals_view_reject = 2131296597;
                    
                    public const int floatingactionbutton_timecard_approvals_view_unreview = 2131296598;
                    
                    public const int forever = 2131296599;
                    
                    public const int formfield_clockinout_add_costcode = 2131296600;
                    
                    public const int formfield_clockinout_add_earncode = 2131296601;
                    
                    public const int formfield_clockinout_add_employee = 2131296602;
                    
                    public const int formfield_clockinout_add_equipment = 2131296603;
                    
                    public const int formfield_clockinout_add_group = 2131296604;
                    
                    public const int formfield_clockinout_add_job = 2131296605;
                    
                    public const int formfield_clockinout_add_phase = 2131296606;
                    
                    public const int formfield_clockinout_add_shift = 2131296607;
                    
                    public const int formfield_clockinout_add_trade = 2131296608;
                    
                    public const int formfield_clockout_dialog_description = 2131296609;
                    
                    public const int formfield_clockout_dialog_quantity = 2131296610;
                    
                    public const int formfield_cost_code_text = 2131296611;
                    
                    public const int formfield_date_text = 2131296612;
                    
                    public const int formfield_environmentswitcher_authapi = 2131296613;
                    
                    public const int formfield_environmentswitcher_flapi = 2131296614;
                    
                    public const int formfield_environmentswitcher_flweb = 2131296615;
                    
                    public const int formfield_environmentswitcher_helpapi = 2131296616;
                    
                    public const int formfield_equipment_add_costcode = 2131296617;
                    
                    public const int formfield_equipment_add_date = 2131296618;
                    
                    public const int formfield_equipment_add_equipment = 2131296619;
                    
                    public const int formfield_equipment_add_groupequipment = 2131296620;
                    
                    public const int formfield_equipment_add_hours = 2131296621;
                    
                    public const int formfield_equipment_add_job = 2131296622;
                    
                    public const int formfield_equipment_add_phase = 2131296623;
                    
                    public const int formfield_equipment_add_timeinout = 2131296624;
                    
                    public const int formfield_equipment_add_units = 2131296625;
                    
                    public const int formfield_equipment_add_unittype = 2131296626;
                    
                    public const int formfield_expense_amount = 2131296627;
                    
                    public const int formfield_expense_approval_amount = 2131296628;
                    
                    public const int formfield_expense_approval_category = 2131296629;
                    
                    public const int formfield_expense_approval_costcode = 2131296630;
                    
                    public const int formfield_expense_approval_date = 2131296631;
                    
                    public const int formfield_expense_approval_description = 2131296632;
                    
                    public const int formfield_expense_approval_earncode = 2131296633;
                    
                    public const int formfield_expense_approval_employee = 2131296634;
                    
                    public const int formfield_expense_approval_fixedrate_quantitylabel = 2131296635;
                    
                    public const int formfield_expense_approval_job = 2131296636;
                    
                    public const int formfield_expense_approval_miles = 2131296637;
                    
                    public const int formfield_expense_approval_paymenttype = 2131296638;
                    
                    public const int formfield_expense_approval_phase = 2131296639;
                    
                    public const int formfield_expense_category = 2131296640;
                    
                    public const int formfield_expense_costcode = 2131296641;
                    
                    public const int formfield_expense_date = 2131296642;
                    
                    public const int formfield_expense_description = 2131296643;
                    
                    public const int formfield_expense_earncode = 2131296644;
                    
                    public const int formfield_expense_employee = 2131296645;
                    
                    public const int formfield_expense_fixedrate_quantitylabel = 2131296646;
                    
                    public const int formfield_expense_job = 2131296647;
                    
                    public const int formfield_expense_miles = 2131296648;
                    
                    public const int formfield_expense_paymenttype = 2131296649;
                    
                    public const int formfield_expense_phase = 2131296650;
                    
                    public const int formfield_from_text = 2131296651;
                    
                    public const int formfield_geotagging_criteria_employee = 2131296652;
                    
                    public const int formfield_geotagging_criteria_enddate = 2131296653;
                    
                    public const int formfield_geotagging_criteria_job = 2131296654;
                    
                    public const int formfield_geotagging_criteria_startdate = 2131296655;
                    
                    public const int formfield_group_add_description = 2131296656;
                    
                    public const int formfield_group_add_name = 2131296657;
                    
                    public const int formfield_items_text = 2131296658;
                    
                    public const int formfield_job_text = 2131296659;
                    
                    public const int formfield_miles_begin = 2131296660;
                    
                    public const int formfield_miles_end = 2131296661;
                    
                    public const int formfield_note_category = 2131296662;
                    
                    public const int formfield_note_date = 2131296663;
                    
                    public const int formfield_note_job = 2131296664;
                    
                    public const int formfield_note_note = 2131296665;
                    
                    public const int formfield_note_priority = 2131296666;
                    
                    public const int formfield_note_subject = 2131296667;
                    
                    public const int formfield_phase_text = 2131296668;
                    
                    public const int formfield_po_amount_text = 2131296669;
                    
                    public const int formfield_po_date_text = 2131296670;
                    
                    public const int formfield_po_description_text = 2131296671;
                    
                    public const int formfield_po_item_detail_amount = 2131296672;
                    
                    public const int formfield_po_item_detail_extendedcost = 2131296673;
                    
                    public const int formfield_po_item_detail_unitcost = 2131296674;
                    
                    public const int formfield_po_item_text = 2131296675;
                    
                    public const int formfield_po_job_text = 2131296676;
                    
                    public const int formfield_po_number_text = 2131296677;
                    
                    public const int formfield_po_uom_text = 2131296678;
                    
                    public const int formfield_po_vendor_text = 2131296679;
                    
                    public const int formfield_quantitycomplete_add_costcode = 2131296680;
                    
                    public const int formfield_quantitycomplete_add_date = 2131296681;
                    
                    public const int formfield_quantitycomplete_add_job = 2131296682;
                    
                    public const int formfield_quantitycomplete_add_note = 2131296683;
                    
                    public const int formfield_quantitycomplete_add_phase = 2131296684;
                    
                    public const int formfield_quantitycomplete_add_quantitycomplete = 2131296685;
                    
                    public const int formfield_quantitycomplete_add_unitofmeasure = 2131296686;
                    
                    public const int formfield_rfc_add_description = 2131296687;
                    
                    public const int formfield_rfc_add_estcost = 2131296688;
                    
                    public const int formfield_rfc_add_estincome = 2131296689;
                    
                    public const int formfield_rfc_add_job = 2131296690;
                    
                    public const int formfield_rfc_add_quantity = 2131296691;
                    
                    public const int formfield_rfc_add_responddate = 2131296692;
                    
                    public const int formfield_rfc_add_rfcdate = 2131296693;
                    
                    public const int formfield_rfc_add_units = 2131296694;
                    
                    public const int formfield_set_default_dialog_date = 2131296695;
                    
                    public const int formfield_set_default_dialog_job = 2131296696;
                    
                    public const int formfield_system_log_access_dialog_pin = 2131296697;
                    
                    public const int formfield_timecard_amount = 2131296698;
                    
                    public const int formfield_timecard_approval_edit_amount = 2131296699;
                    
                    public const int formfield_timecard_approval_edit_costcode = 2131296700;
                    
                    public const int formfield_timecard_approval_edit_date = 2131296701;
                    
                    public const int formfield_timecard_approval_edit_description = 2131296702;
                    
                    public const int formfield_timecard_approval_edit_earncode = 2131296703;
                    
                    public const int formfield_timecard_approval_edit_equipment = 2131296704;
                    
                    public const int formfield_timecard_approval_edit_hours = 2131296705;
                    
                    public const int formfield_timecard_approval_edit_job = 2131296706;
                    
                    public const int formfield_timecard_approval_edit_phase = 2131296707;
                    
                    public const int formfield_timecard_approval_edit_quantity = 2131296708;
                    
                    public const int formfield_timecard_approval_edit_shift = 2131296709;
                    
                    public const int formfield_timecard_approval_edit_timeinout = 2131296710;
                    
                    public const int formfield_timecard_approval_edit_trade = 2131296711;
                    
                    public const int formfield_timecard_costcode = 2131296712;
                    
                    public const int formfield_timecard_date = 2131296713;
                    
                    public const int formfield_timecard_description = 2131296714;
                    
                    public const int formfield_timecard_earncode = 2131296715;
                    
                    public const int formfield_timecard_employee = 2131296716;
                    
                    public const int formfield_timecard_equipment = 2131296717;
                    
                    public const int formfield_timecard_group = 2131296718;
                    
                    public const int formfield_timecard_hours = 2131296719;
                    
                    public const int formfield_timecard_hours_hours = 2131296720;
                    
                    public const int formfield_timecard_hours_timein = 2131296721;
                    
                    public const int formfield_timecard_hours_timeout = 2131296722;
                    
                    public const int formfield_timecard_job = 2131296723;
                    
                    public const int formfield_timecard_phase = 2131296724;
                    
                    public const int formfield_timecard_quantity = 2131296725;
                    
                    public const int formfield_timecard_rejection_dialog_note = 2131296726;
                    
                    public const int formfield_timecard_rejection_edit_amount = 2131296727;
                    
                    public const int formfield_timecard_rejection_edit_costcode = 2131296728;
                    
                    public const int formfield_timecard_rejection_edit_date = 2131296729;
                    
                    public const int formfield_timecard_rejection_edit_description = 2131296730;
                    
                    public const int formfield_timecard_rejection_edit_earncode = 2131296731;
                    
                    public const int formfield_timecard_rejection_edit_equipment = 2131296732;
                    
                    public const int formfield_timecard_rejection_edit_hours = 2131296733;
                    
                    public const int formfield_timecard_rejection_edit_job = 2131296734;
                    
                    public const int formfield_timecard_rejection_edit_phase = 2131296735;
                    
                    public const int formfield_timecard_rejection_edit_quantity = 2131296736;
                    
                    public const int formfield_timecard_rejection_edit_shift = 2131296737;
                    
                    public const int formfield_timecard_rejection_edit_timeinout = 2131296738;
                    
                    public const int formfield_timecard_rejection_edit_trade = 2131296739;
                    
                    public const int formfield_timecard_shift = 2131296740;
                    
                    public const int formfield_timecard_timeinout = 2131296741;
                    
                    public const int formfield_timecard_trade = 2131296742;
                    
                    public const int formfield_weather_add_conditions = 2131296743;
                    
                    public const int formfield_weather_add_date = 2131296744;
                    
                    public const int formfield_weather_add_direction = 2131296745;
                    
                    public const int formfield_weather_add_humidity = 2131296746;
                    
                    public const int formfield_weather_add_job = 2131296747;
                    
                    public const int formfield_weather_add_note = 2131296748;
                    
                    public const int formfield_weather_add_temperature = 2131296749;
                    
                    public const int formfield_weather_add_time = 2131296750;
                    
                    public const int formfield_weather_add_windspeed = 2131296751;
                    
                    public const int framelayout_clockinout_group_view_activity = 2131296752;
                    
                    public const int framelayout_clockinout_view_activity = 2131296753;
                    
                    public const int framelayout_dashboard_manage_accessory = 2131296754;
                    
                    public const int framelayout_dashboard_manage_activity = 2131296755;
                    
                    public const int framelayout_environmentswitcher_activity = 2131296756;
                    
                    public const int framelayout_expenseimage_activity = 2131296757;
                    
                    public const int framelayout_group_add_activity = 2131296758;
                    
                    public const int framelayout_group_manage_activity = 2131296759;
                    
                    public const int framelayout_group_members_addedit_activity = 2131296760;
                    
                    public const int framelayout_group_members_select_activity = 2131296761;
                    
                    public const int framelayout_group_view_activity = 2131296762;
                    
                    public const int framelayout_item_selection = 2131296763;
                    
                    public const int framelayout_itemlist_activity = 2131296764;
                    
                    public const int framelayout_jobfiles_add = 2131296765;
                    
                    public const int framelayout_jobfiles_view = 2131296766;
                    
                    public const int framelayout_login_activity = 2131296767;
                    
                    public const int framelayout_material_item_selection = 2131296768;
                    
                    public const int framelayout_navigation_content = 2131296769;
                    
                    public const int framelayout_parent_activity = 2131296770;
                    
                    public const int framelayout_po_details = 2131296771;
                    
                    public const int framelayout_progressbarview_background = 2131296772;
                    
                    public const int framelayout_purchaseorder_item_selection = 2131296773;
                    
                    public const int framelayout_report_map = 2131296774;
                    
                    public const int framelayout_send_database_activity = 2131296775;
                    
                    public const int framelayout_set_location_map = 2131296776;
                    
                    public const int framelayout_signatures_parent_activity = 2131296777;
                    
                    public const int framelayout_system_log_detail_view = 2131296778;
                    
                    public const int framelayout_timecard_activity = 2131296779;
                    
                    public const int framelayout_timecard_approvals_manage = 2131296780;
                    
                    public const int framelayout_timecard_approvals_review = 2131296781;
                    
                    public const int framelayout_timecard_rejections_manage = 2131296782;
                    
                    public const int framelayout_timecard_view_activity = 2131296783;
                    
                    public const int framelayout_timecardhours_activity = 2131296784;
                    
                    public const int framelayout_weatherforecast = 2131296785;
                    
                    public const int FUNCTION = 2131296261;
                    
                    public const int ghost_view = 2131296786;
                    
                    public const int guideNotesAttributionsLayout = 2131296787;
                    
                    public const int headerLayout = 2131296788;
                    
                    public const int header_categories = 2131296789;
                    
                    public const int home = 2131296790;
                    
                    public const int homeAsUp = 2131296791;
                    
                    public const int hoursLabel = 2131296792;
                    
                    public const int hoursText = 2131296793;
                    
                    public const int hybrid = 2131296794;
                    
                    public const int icon = 2131296795;
                    
                    public const int icon_group = 2131296796;
                    
                    public const int icon_only = 2131296797;
                    
                    public const int ifRoom = 2131296798;
                    
                    public const int image = 2131296799;
                    
                    public const int image_clockin_details_pin = 2131296800;
                    
                    public const int image_clockin_info_circle = 2131296801;
                    
                    public const int image_clockout_info_circle = 2131296802;
                    
                    public const int image_geotagging_location_target_image = 2131296803;
                    
                    public const int imagebutton_clockinout_group_view_clockout = 2131296804;
                    
                    public const int imagebutton_clockinout_group_view_switch = 2131296805;
                    
                    public const int imagebutton_clockinout_view_child_clockout = 2131296806;
                    
                    public const int imagebutton_clockinout_view_child_switch = 2131296807;
                    
                    public const int imagebutton_equipment_view_child_delete = 2131296808;
                    
                    public const int imagebutton_expense_approvals_view_child_delete = 2131296809;
                    
                    public const int imagebutton_expense_tracking_view_child_delete = 2131296810;
                    
                    public const int imagebutton_expenseimage_add_delete = 2131296811;
                    
                    public const int imagebutton_expenseimage_delete = 2131296812;
                    
                    public const int imagebutton_expenseimage_download = 2131296813;
                    
                    public const int imagebutton_jobfiles_add_delete = 2131296814;
                    
                    public const int imagebutton_jobfiles_view_child_imagedownload = 2131296815;
                    
                    public const int imagebutton_jobfiles_view_group_sync = 2131296816;
                    
                    public const int imagebutton_material_item_validation_units = 2131296817;
                    
                    public const int imagebutton_material_view_child_delete = 2131296818;
                    
                    public const int imagebutton_note_view_child_delete = 2131296819;
                    
                    public const int imagebutton_po_item_details_delete = 2131296820;
                    
                    public const int imagebutton_po_view_child_delete = 2131296821;
                    
                    public const int imagebutton_quantitycomplete_view_child_delete = 2131296822;
                    
                    public const int imagebutton_rfc_view_child_delete = 2131296823;
                    
                    public const int imagebutton_timecard_approvals_view_child_delete = 2131296824;
                    
                    public const int imagebutton_timecard_view_child_delete = 2131296825;
                    
                    public const int imagebutton_weather_view_child_delete = 2131296826;
                    
                    public const int imageview_attachment_icon = 2131296827;
                    
                    public const int imageview_clockinout_view_child_detail = 2131296828;
                    
                    public const int imageview_clockinout_view_group = 2131296829;
                    
                    public const int imageview_dashboard_customize_icon = 2131296830;
                    
                    public const int imageview_dashboard_item_icon = 2131296831;
                    
                    public const int imageview_dashboard_manage_disclosure = 2131296832;
                    
                    public const int imageview_equipment_view_group = 2131296833;
                    
                    public const int imageview_expense_approval_attachment_icon = 2131296834;
                    
                    public const int imageview_expense_approval_view_child = 2131296835;
                    
                    public const int imageview_expense_tracking_view_group = 2131296836;
                    
                    public const int imageview_expenseimage_add_image = 2131296837;
                    
                    public const int imageview_group_manage = 2131296838;
                    
                    public const int imageview_jobfile_add_image = 2131296839;
                    
                    public const int imageview_jobfiles_view_child_imagedownload = 2131296840;
                    
                    public const int imageview_jobfiles_view_child_thumbnail = 2131296841;
                    
                    public const int imageview_login_logo = 2131296842;
                    
                    public const int imageview_material_view_group = 2131296843;
                    
                    public const int imageview_multiitemlist_group = 2131296844;
                    
                    public const int imageview_navigation_header = 2131296845;
                    
                    public const int imageview_navigation_menu_group_icon = 2131296846;
                    
                    public const int imageview_navigation_menu_group_toggle = 2131296847;
                    
                    public const int imageview_note_view_group = 2131296848;
                    
                    public const int imageview_po_view_group = 2131296849;
                    
                    public const int imageview_quantitycomplete_view_group = 2131296850;
                    
                    public const int imageview_releasenotes_arrow = 2131296851;
                    
                    public const int imageview_report_recenter_map_image = 2131296852;
                    
                    public const int imageview_rfc_view_group = 2131296853;
                    
                    public const int imageview_set_location_recenter_map_image = 2131296854;
                    
                    public const int imageview_settings_disclosure = 2131296855;
                    
                    public const int imageview_signatures_employee_queue_arrow_right = 2131296856;
                    
                    public const int imageview_splash_logo = 2131296857;
                    
                    public const int imageview_system_log_detail_view_group_toggle = 2131296858;
                    
                    public const int imageview_system_log_view_detail = 2131296859;
                    
                    public const int imageview_timecard_approval_review_group = 2131296860;
                    
                    public const int imageview_timecard_approval_view_child = 2131296861;
                    
                    public const int imageview_timecard_approval_view_group = 2131296862;
                    
                    public const int imageview_timecard_rejection_view_child = 2131296863;
                    
                    public const int imageview_timecard_rejection_view_group = 2131296864;
                    
                    public const int imageview_timecard_view_group = 2131296865;
                    
                    public const int imageview_weather_view_group = 2131296866;
                    
                    public const int info = 2131296867;
                    
                    public const int italic = 2131296868;
                    
                    public const int item_touch_helper_previous_elevation = 2131296869;
                    
                    public const int jobLabel = 2131296870;
                    
                    public const int jobParentLayout = 2131296871;
                    
                    public const int largeLabel = 2131296872;
                    
                    public const int layout_clockin_date_text = 2131296873;
                    
                    public const int layout_clockin_details_section = 2131296874;
                    
                    public const int layout_clockin_distance_text = 2131296875;
                    
                    public const int layout_clockin_text = 2131296876;
                    
                    public const int layout_clockout_date_text = 2131296877;
                    
                    public const int layout_clockout_details_section = 2131296878;
                    
                    public const int layout_clockout_distance_text = 2131296879;
                    
                    public const int layout_clockout_text = 2131296880;
                    
                    public const int layout_geotaging_criteria_location_parent_layout = 2131296881;
                    
                    public const int left = 2131296882;
                    
                    public const int light = 2131296883;
                    
                    public const int line1 = 2131296884;
                    
                    public const int line3 = 2131296885;
                    
                    public const int linear_layout_all = 2131296888;
                    
                    public const int linear_layout_expense_approvals_miles = 2131296889;
                    
                    public const int linear_layout_submitted_by_section = 2131296890;
                    
                    public const int linearLayout_clockinout_group_view_options = 2131296886;
                    
                    public const int linearLayout_clockinout_view_child_options = 2131296887;
                    
                    public const int linearlayout_clockinout_add_save = 2131296891;
                    
                    public const int linearlayout_clockinout_group_view_foreground = 2131296892;
                    
                    public const int linearlayout_clockinout_view_new = 2131296893;
                    
                    public const int linearlayout_clockinout_view_save = 2131296894;
                    
                    public const int linearlayout_date_container = 2131296895;
                    
                    public const int linearlayout_edit_location_buttons_section = 2131296896;
                    
                    public const int linearlayout_equipment_add_save = 2131296897;
                    
                    public const int linearlayout_equipment_view_save = 2131296898;
                    
                    public const int linearlayout_equipment_view_sort = 2131296899;
                    
                    public const int linearlayout_expandablecustomoptions = 2131296900;
                    
                    public const int linearlayout_expense_add_save = 2131296901;
                    
                    public const int linearlayout_expense_approval_fixedrate = 2131296902;
                    
                    public const int linearlayout_expense_approval_view_child_detail = 2131296903;
                    
                    public const int linearlayout_expense_fixedrate = 2131296904;
                    
                    public const int linearlayout_expense_tracking_view_save = 2131296905;
                    
                    public const int linearlayout_expense_tracking_view_sort = 2131296906;
                    
                    public const int linearlayout_expenseimage_iconsection = 2131296907;
                    
                    public const int linearlayout_geotagging_job_info_section = 2131296908;
                    
                    public const int linearlayout_geotagging_timecard_info_section = 2131296909;
                    
                    public const int linearlayout_group_members_addedit_save = 2131296910;
                    
                    public const int linearlayout_information_section = 2131296911;
                    
                    public const int linearlayout_item_selection_buttons = 2131296912;
                    
                    public const int linearlayout_job_area_switch = 2131296913;
                    
                    public const int linearlayout_jobfiles_add_options = 2131296914;
                    
                    public const int linearlayout_lock_location_buttons_section = 2131296915;
                    
                    public const int linearlayout_login = 2131296916;
                    
                    public const int linearlayout_material_add_save = 2131296917;
                    
                    public const int linearlayout_material_item_selection_save = 2131296918;
                    
                    public const int linearlayout_material_item_validation = 2131296919;
                    
                    public const int linearlayout_material_item_validation_save = 2131296920;
                    
                    public const int linearlayout_material_view_save = 2131296921;
                    
                    public const int linearlayout_material_view_sort = 2131296922;
                    
                    public const int linearlayout_navigation_header_details = 2131296923;
                    
                    public const int linearlayout_no_location_switch = 2131296924;
                    
                    public const int linearlayout_note_add_save = 2131296925;
                    
                    public const int linearlayout_note_view_save = 2131296926;
                    
                    public const int linearlayout_note_view_sort = 2131296927;
                    
                    public const int linearlayout_padding_list_controls = 2131296928;
                    
                    public const int linearlayout_padding_sort_by = 2131296929;
                    
                    public const int linearlayout_po_detail_buttons = 2131296930;
                    
                    public const int linearlayout_po_details_button_section = 2131296931;
                    
                    public const int linearlayout_po_item_detail_bottom_section = 2131296932;
                    
                    public const int linearlayout_po_item_detail_top_section = 2131296933;
                    
                    public const int linearlayout_po_sort_section = 2131296934;
                    
                    public const int linearlayout_po_view_save = 2131296935;
                    
                    public const int linearlayout_puchase_order_add_save = 2131296936;
                    
                    public const int linearlayout_purchaseorder_item_selection_buttons = 2131296937;
                    
                    public const int linearlayout_quantitycomplete_add_save = 2131296938;
                    
                    public const int linearlayout_quantitycomplete_view_save = 2131296939;
                    
                    public const int linearlayout_quantitycomplete_view_sort = 2131296940;
                    
                    public const int linearlayout_rfc_add_save = 2131296941;
                    
                    public const int linearlayout_rfc_view_save = 2131296942;
                    
                    public const int linearlayout_rfc_view_sort = 2131296943;
                    
                    public const int linearlayout_slider_section = 2131296944;
                    
                    public const int linearlayout_timecard_add_save = 2131296945;
                    
                    public const int linearlayout_timecard_approval_review_child_approval_count = 2131296946;
                    
                    public const int linearlayout_timecard_approval_review_child_costcode = 2131296947;
                    
                    public const int linearlayout_timecard_approval_review_child_detail = 2131296948;
                    
                    public const int linearlayout_timecard_approval_review_child_earncode = 2131296949;
                    
                    public const int linearlayout_timecard_approval_review_child_employee = 2131296950;
                    
                    public const int linearlayout_timecard_approval_review_child_job = 2131296951;
                    
                    public const int linearlayout_timecard_approval_review_child_phase = 2131296952;
                    
                    public const int linearlayout_timecard_approval_view_child_approval_count = 2131296953;
                    
                    public const int linearlayout_timecard_approval_view_child_costcode = 2131296954;
                    
                    public const int linearlayout_timecard_approval_view_child_detail = 2131296955;
                    
                    public const int linearlayout_timecard_approval_view_child_earncode = 2131296956;
                    
                    public const int linearlayout_timecard_approval_view_child_employee = 2131296957;
                    
                    public const int linearlayout_timecard_approval_view_child_job = 2131296958;
                    
                    public const int linearlayout_timecard_approval_view_child_phase = 2131296959;
                    
                    public const int linearlayout_timecard_approvals_review_sort = 2131296960;
                    
                    public const int linearlayout_timecard_approvals_review_submit = 2131296961;
                    
                    public const int linearlayout_timecard_approvals_view_sort = 2131296962;
                    
                    public const int linearlayout_timecard_rejection_view_child_costcode = 2131296963;
                    
                    public const int linearlayout_timecard_rejection_view_child_detail = 2131296964;
                    
                    public const int linearlayout_timecard_rejection_view_child_earncode = 2131296965;
                    
                    public const int linearlayout_timecard_rejection_view_child_employee = 2131296966;
                    
                    public const int linearlayout_timecard_rejection_view_child_job = 2131296967;
                    
                    public const int linearlayout_timecard_rejection_view_child_phase = 2131296968;
                    
                    public const int linearlayout_timecard_rejections_view_save = 2131296969;
                    
                    public const int linearlayout_timecard_rejections_view_sort = 2131296970;
                    
                    public const int linearlayout_timecard_view_save = 2131296971;
                    
                    public const int linearlayout_timecard_view_sort = 2131296972;
                    
                    public const int linearlayout_weather_add_save = 2131296973;
                    
                    public const int linearlayout_weather_view_save = 2131296974;
                    
                    public const int linearlayout_weather_view_sort = 2131296975;
                    
                    public const int listMode = 2131296976;
                    
                    public const int list_item = 2131296977;
                    
                    public const int listview_settings = 2131296978;
                    
                    public const int listview_settings_group = 2131296979;
                    
                    public const int listview_settings_other = 2131296980;
                    
                    public const int location_geolocation_radiobutton = 2131296981;
                    
                    public const int location_jobaddress_radiobutton = 2131296982;
                    
                    public const int masked = 2131296983;
                    
                    public const int media_actions = 2131296984;
                    
                    public const int message = 2131296985;
                    
                    public const int META = 2131296262;
                    
                    public const int middle = 2131296986;
                    
                    public const int mini = 2131296987;
                    
                    public const int multiply = 2131296988;
                    
                    public const int navigation_header_container = 2131296989;
                    
                    public const int navigation_menu_dashboard = 2131296990;
                    
                    public const int navigation_menu_equipment = 2131296991;
                    
                    public const int navigation_menu_expense_approval = 2131296992;
                    
                    public const int navigation_menu_expense_rejection = 2131296993;
                    
                    public const int navigation_menu_expense_tracking = 2131296994;
                    
                    public const int navigation_menu_expenses = 2131296995;
                    
                    public const int navigation_menu_geotagging = 2131296996;
                    
                    public const int navigation_menu_job_files = 2131296997;
                    
                    public const int navigation_menu_materials = 2131296998;
                    
                    public const int navigation_menu_notes = 2131296999;
                    
                    public const int navigation_menu_purchase_orders = 2131297000;
                    
                    public const int navigation_menu_quantity_complete = 2131297001;
                    
                    public const int navigation_menu_reports = 2131297002;
                    
                    public const int navigation_menu_reports_daily_log = 2131297003;
                    
                    public const int navigation_menu_reports_submitted_expenses = 2131297004;
                    
                    public const int navigation_menu_reports_submitted_purchase_orders = 2131297005;
                    
                    public const int navigation_menu_reports_submitted_time = 2131297006;
                    
                    public const int navigation_menu_rfc = 2131297007;
                    
                    public const int navigation_menu_set_default = 2131297008;
                    
                    public const int navigation_menu_settings = 2131297009;
                    
                    public const int navigation_menu_sign_out = 2131297010;
                    
                    public const int navigation_menu_submit_records = 2131297011;
                    
                    public const int navigation_menu_sync_data = 2131297012;
                    
                    public const int navigation_menu_system_log = 2131297013;
                    
                    public const int navigation_menu_timecards = 2131297014;
                    
                    public const int navigation_menu_timecards_approval = 2131297015;
                    
                    public const int navigation_menu_timecards_clockinout = 2131297016;
                    
                    public const int navigation_menu_timecards_grid = 2131297017;
                    
                    public const int navigation_menu_timecards_rejection = 2131297018;
                    
                    public const int navigation_menu_timecards_signatures = 2131297019;
                    
                    public const int navigation_menu_timecards_single = 2131297020;
                    
                    public const int navigation_menu_weather = 2131297021;
                    
                    public const int navigationview_navigation = 2131297022;
                    
                    public const int never = 2131297023;
                    
                    public const int none = 2131297024;
                    
                    public const int normal = 2131297025;
                    
                    public const int note_options = 2131297026;
                    
                    public const int notification_background = 2131297027;
                    
                    public const int notification_main_column = 2131297028;
                    
                    public const int notification_main_column_container = 2131297029;
                    
                    public const int parallax = 2131297030;
                    
                    public const int parentPanel = 2131297031;
                    
                    public const int parent_matrix = 2131297032;
                    
                    public const int payperiod_activity_open_payperiods_button = 2131297033;
                    
                    public const int payperiod_activity_payperiod_label = 2131297034;
                    
                    public const int payperiod_activity_payperiod_recyclerview = 2131297035;
                    
                    public const int payperiod_activity_txt_week_count_1 = 2131297036;
                    
                    public const int payperiod_queue_list_item_checkbox = 2131297037;
                    
                    public const int payperiod_queue_list_item_payperiodinfo_textview = 2131297038;
                    
                    public const int payperiod_relative_layout = 2131297039;
                    
                    public const int phaseLabel = 2131297040;
                    
                    public const int pin = 2131297041;
                    
                    public const int progress_circular = 2131297042;
                    
                    public const int progress_horizontal = 2131297043;
                    
                    public const int progressbar_about = 2131297044;
                    
                    public const int progressbar_login_signin = 2131297045;
                    
                    public const int progressbar_progressbarview = 2131297046;
                    
                    public const int progressbar_sign_out_dialog = 2131297047;
                    
                    public const int progressbar_sync_data_dialog = 2131297048;
                    
                    public const int progressbarview_expandablelistview_progressable = 2131297049;
                    
                    public const int progressbarview_report_webview = 2131297050;
                    
                    public const int quantitycomplete_main_layout = 2131297051;
                    
                    public const int radio = 2131297052;
                    
                    public const int radio_Warehouse = 2131297053;
                    
                    public const int radio_group_material = 2131297054;
                    
                    public const int radio_vendor = 2131297055;
                    
                    public const int radius_seekbar = 2131297056;
                    
                    public const int radius_seekbar_amount = 2131297057;
                    
                    public const int recyclerview_clockinout_group_view = 2131297058;
                    
                    public const int recyclerview_dashboard = 2131297059;
                    
                    public const int recyclerview_dashboard_manage = 2131297060;
                    
                    public const int recyclerview_geotagging_timecard_list = 2131297061;
                    
                    public const int recyclerview_group_manage = 2131297062;
                    
                    public const int recyclerview_group_members_select = 2131297063;
                    
                    public const int recyclerview_group_view = 2131297064;
                    
                    public const int recyclerview_jobfiles_add = 2131297065;
                    
                    public const int recyclerview_material_item_validation = 2131297066;
                    
                    public const int recyclerview_po_item_details = 2131297067;
                    
                    public const int recyclerview_releasenotes = 2131297068;
                    
                    public const int recyclerview_signature_employee_queue = 2131297069;
                    
                    public const int recyclerview_submit_records = 2131297070;
                    
                    public const int recyclerview_system_log_view = 2131297071;
                    
                    public const int recyclerview_weatherforecast = 2131297072;
                    
                    public const int recylerview_expense_image_list = 2131297073;
                    
                    public const int relative_layout_signatures_employee_queue = 2131297077;
                    
                    public const int relativeLayout_multiitemlistdialog_root = 2131297074;
                    
                    public const int relativeLayout_sign_out_dialog = 2131297075;
                    
                    public const int relativeLayout_sync_data_dialog = 2131297076;
                    
                    public const int relativelayout_bottom_button_section = 2131297078;
                    
                    public const int relativelayout_clockin_section = 2131297079;
                    
                    public const int relativelayout_clockinout_group_view_background = 2131297080;
                    
                    public const int relativelayout_clockout_section = 2131297081;
                    
                    public const int relativelayout_group_manage_background = 2131297082;
                    
                    public const int relativelayout_group_manage_foreground = 2131297083;
                    
                    public const int relativelayout_payperiod_queue = 2131297084;
                    
                    public const int relativelayout_report_webview = 2131297085;
                    
                    public const int relativelayout_signatures_employee_queue = 2131297086;
                    
                    public const int relativelayout_subtitle = 2131297087;
                    
                    public const int relativelayout_timecard_approval_details = 2131297088;
                    
                    public const int releasenote_textview = 2131297089;
                    
                    public const int required = 2131297090;
                    
                    public const int right = 2131297091;
                    
                    public const int right_icon = 2131297092;
                    
                    public const int right_side = 2131297093;
                    
                    public const int satellite = 2131297094;
                    
                    public const int save_image_matrix = 2131297095;
                    
                    public const int save_non_transition_alpha = 2131297096;
                    
                    public const int save_scale_type = 2131297097;
                    
                    public const int screen = 2131297098;
                    
                    public const int scroll = 2131297099;
                    
                    public const int scrollable = 2131297103;
                    
                    public const int scrollIndicatorDown = 2131297100;
                    
                    public const int scrollIndicatorUp = 2131297101;
                    
                    public const int scrollView = 2131297102;
                    
                    public const int scrollview_expense_approval_edit = 2131297104;
                    
                    public const int scrollview_timecard_approval_edit = 2131297105;
                    
                    public const int search_badge = 2131297106;
                    
                    public const int search_bar = 2131297107;
                    
                    public const int search_button = 2131297108;
                    
                    public const int search_close_btn = 2131297109;
                    
                    public const int search_edit_frame = 2131297110;
                    
                    public const int search_go_btn = 2131297111;
                    
                    public const int search_mag_icon = 2131297112;
                    
                    public const int search_plate = 2131297113;
                    
                    public const int search_src_text = 2131297114;
                    
                    public const int search_voice_btn = 2131297115;
                    
                    public const int searchview_geotagging_employee_search = 2131297116;
                    
                    public const int searchview_geotagging_location_search = 2131297117;
                    
                    public const int searchview_itemlistdialog = 2131297118;
                    
                    public const int searchview_jobFiles = 2131297119;
                    
                    public const int searchview_multiitemlistdialog = 2131297120;
                    
                    public const int searchview_signatures_employee_queue = 2131297121;
                    
                    public const int select_dialog_listview = 2131297122;
                    
                    public const int selected_item_adapter_tag_id = 2131297123;
                    
                    public const int setting_other_location_progressbarview = 2131297124;
                    
                    public const int settings_group_employees = 2131297125;
                    
                    public const int settings_group_equipment = 2131297126;
                    
                    public const int settings_menu_about = 2131297127;
                    
                    public const int settings_menu_dashboard = 2131297128;
                    
                    public const int settings_menu_groups = 2131297129;
                    
                    public const int settings_menu_other = 2131297130;
                    
                    public const int settings_other_location = 2131297131;
                    
                    public const int settings_other_send_database = 2131297132;
                    
                    public const int SHIFT = 2131296263;
                    
                    public const int shortcut = 2131297133;
                    
                    public const int showCustom = 2131297134;
                    
                    public const int showHome = 2131297135;
                    
                    public const int showTitle = 2131297136;
                    
                    public const int signatureView = 2131297138;
                    
                    public const int SignaturePadEmployeeLabel = 2131296265;
                    
                    public const int SignaturePadHoursLabel = 2131296266;
                    
                    public const int SignaturePadImageView = 2131296267;
                    
                    public const int SignaturePadTextView = 2131296268;
                    
                    public const int SignaturePadTimecardPeriodLabel = 2131296269;
                    
                    public const int SignaturePadViewLine = 2131296270;
                    
                    public const int SignatureViewsLayout = 2131296271;
                    
                    public const int signaturesReviewItemLayout = 2131297142;
                    
                    public const int signaturesTimecardChildParentLayout = 2131297143;
                    
                    public const int signaturesTimecardChildTimeParentLayout = 2131297144;
                    
                    public const int signaturesTimecardDayAndDateLabel = 2131297145;
                    
                    public const int signaturesTimecardHoursLabel = 2131297146;
                    
                    public const int signaturesTimecardReviewArrowDown = 2131297147;
                    
                    public const int signaturesTimecardTotalLabel = 2131297148;
                    
                    public const int signatures_timecard_review_list_tag = 2131297149;
                    
                    public const int sigReviewLinearLayoutBackground = 2131297137;
                    
                    public const int signature_canvas = 2131297139;
                    
                    public const int signature_line = 2131297140;
                    
                    public const int signature_prompt = 2131297141;
                    
                    public const int smallLabel = 2131297150;
                    
                    public const int snackbar_action = 2131297151;
                    
                    public const int snackbar_text = 2131297152;
                    
                    public const int snap = 2131297153;
                    
                    public const int spacer = 2131297154;
                    
                    public const int spinner_clockinout_add_type = 2131297155;
                    
                    public const int spinner_environmentswitcher_api = 2131297156;
                    
                    public const int spinner_equipment_add_dropdown = 2131297157;
                    
                    public const int spinner_expandablecustomoptions_sorttype = 2131297158;
                    
                    public const int spinner_material_item_validation_units = 2131297159;
                    
                    public const int spinner_po_sort = 2131297160;
                    
                    public const int spinner_timecard_approvals_review_sorttype = 2131297161;
                    
                    public const int spinner_timecard_approvals_view_sorttype = 2131297162;
                    
                    public const int spinner_timecard_rejections_view_sorttype = 2131297163;
                    
                    public const int spinner_timecard_type = 2131297164;
                    
                    public const int split_action_bar = 2131297165;
                    
                    public const int src_atop = 2131297166;
                    
                    public const int src_in = 2131297167;
                    
                    public const int src_over = 2131297168;
                    
                    public const int standard = 2131297169;
                    
                    public const int start = 2131297170;
                    
                    public const int statement_item_content_textview = 2131297174;
                    
                    public const int statement_item_no_checkbox = 2131297175;
                    
                    public const int statement_item_no_textview = 2131297176;
                    
                    public const int statement_item_yes_checkbox = 2131297177;
                    
                    public const int statement_item_yes_textview = 2131297178;
                    
                    public const int StatementsLayout = 2131296272;
                    
                    public const int statementOne = 2131297171;
                    
                    public const int statementThree = 2131297172;
                    
                    public const int statementTwo = 2131297173;
                    
                    public const int status_bar_latest_event_content = 2131297179;
                    
                    public const int submenuarrow = 2131297180;
                    
                    public const int submit_area = 2131297181;
                    
                    public const int submit_menu_all = 2131297182;
                    
                    public const int submit_menu_all_checkbox = 2131297183;
                    
                    public const int submit_menu_checkbox = 2131297184;
                    
                    public const int submit_menu_equipment = 2131297185;
                    
                    public const int submit_menu_expense = 2131297186;
                    
                    public const int submit_menu_imageview_status = 2131297187;
                    
                    public const int submit_menu_material = 2131297188;
                    
                    public const int submit_menu_notes = 2131297189;
                    
                    public const int submit_menu_purchase_order = 2131297190;
                    
                    public const int submit_menu_quantity = 2131297191;
                    
                    public const int submit_menu_rfc = 2131297192;
                    
                    public const int submit_menu_timecard = 2131297193;
                    
                    public const int submit_menu_weather = 2131297194;
                    
                    public const int swiperefreshlayout_expandablelistview_progressable = 2131297195;
                    
                    public const int swiperefreshlayout_expenseimage_view = 2131297196;
                    
                    public const int swiperefreshlayout_group_manage = 2131297197;
                    
                    public const int swiperefreshlayout_jobfiles_view = 2131297198;
                    
                    public const int swiperefreshlayout_system_log_view = 2131297199;
                    
                    public const int switch_dashboard_manage_toggle = 2131297201;
                    
                    public const int switch_geotagging_criteria_job_area_switch = 2131297202;
                    
                    public const int switch_geotagging_criteria_no_location_switch = 2131297203;
                    
                    public const int switch_group_member_select = 2131297204;
                    
                    public const int switch_group_members_select = 2131297205;
                    
                    public const int switch_group_members_select_all = 2131297206;
                    
                    public const int switch_po_format_switch = 2131297207;
                    
                    public const int switchDeclineSigning = 2131297200;
                    
                    public const int SYM = 2131296264;
                    
                    public const int tab_layout = 2131297209;
                    
                    public const int tabMode = 2131297208;
                    
                    public const int tablayout_expense_fragment = 2131297210;
                    
                    public const int tablayout_note_fragment = 2131297211;
                    
                    public const int tablayout_purchase_order_fragment = 2131297212;
                    
                    public const int tablayout_quantitycomplete = 2131297213;
                    
                    public const int tablayout_timecard_approvals_manage = 2131297214;
                    
                    public const int tablayout_timecard_fragment = 2131297215;
                    
                    public const int tablayout_timecard_rejections_manage = 2131297216;
                    
                    public const int tablayout_weather = 2131297217;
                    
                    public const int tabs = 2131297218;
                    
                    public const int tag_transition_group = 2131297219;
                    
                    public const int terrain = 2131297220;
                    
                    public const int text = 2131297221;
                    
                    public const int text2 = 2131297222;
                    
                    public const int text_input_password_toggle = 2131297225;
                    
                    public const int textinput_counter = 2131297226;
                    
                    public const int textinput_error = 2131297227;
                    
                    public const int textinputedittext_formfield = 2131297228;
                    
                    public const int textinputedittext_login_password = 2131297229;
                    
                    public const int textinputedittext_login_username = 2131297230;
                    
                    public const int textinputlayout_expenseimage_add_note = 2131297231;
                    
                    public const int textinputlayout_formfield = 2131297232;
                    
                    public const int textinputlayout_jobfile_add_note = 2131297233;
                    
                    public const int textinputlayout_login_password = 2131297234;
                    
                    public const int textinputlayout_login_username = 2131297235;
                    
                    public const int textSpacerNoButtons = 2131297223;
                    
                    public const int textSpacerNoTitle = 2131297224;
                    
                    public const int textview__po_sort_label = 2131297236;
                    
                    public const int textview_clockinout_add_options = 2131297237;
                    
                    public const int textview_clockinout_group_view_detail = 2131297238;
                    
                    public const int textview_clockinout_group_view_title = 2131297239;
                    
                    public const int textview_clockinout_view_child_detail = 2131297240;
                    
                    public const int textview_clockinout_view_child_subdetail = 2131297241;
                    
                    public const int textview_clockinout_view_child_title = 2131297242;
                    
                    public const int textview_clockinout_view_group_title = 2131297243;
                    
                    public const int textview_clockout_dialog_detail = 2131297244;
                    
                    public const int textview_clockout_dialog_starttime = 2131297245;
                    
                    public const int textview_clockout_dialog_stoptime = 2131297246;
                    
                    public const int textview_clockout_dialog_title = 2131297247;
                    
                    public const int textview_dashboard_customize_title = 2131297248;
                    
                    public const int textview_dashboard_item_badge = 2131297249;
                    
                    public const int textview_dashboard_item_title = 2131297250;
                    
                    public const int textview_dashboard_manage_title = 2131297251;
                    
                    public const int textview_editgroup_accessory_selected = 2131297252;
                    
                    public const int textview_editgroup_accessory_view = 2131297253;
                    
                    public const int textview_empty_view_title = 2131297254;
                    
                    public const int textview_equipment_add_options = 2131297255;
                    
                    public const int textview_equipment_view_child_detail = 2131297256;
                    
                    public const int textview_equipment_view_child_hours = 2131297257;
                    
                    public const int textview_equipment_view_child_title = 2131297258;
                    
                    public const int textview_equipment_view_group_hours = 2131297259;
                    
                    public const int textview_equipment_view_group_title = 2131297260;
                    
                    public const int textview_expandablecustomoptions_collapse = 2131297261;
                    
                    public const int textview_expandablecustomoptions_expand = 2131297262;
                    
                    public const int textview_expandablecustomoptions_sort = 2131297263;
                    
                    public const int textview_expense_add_attachment_count = 2131297264;
                    
                    public const int textview_expense_approval_attachment_count = 2131297265;
                    
                    public const int textview_expense_approval_edit_rejection_note = 2131297266;
                    
                    public const int textview_expense_approval_edit_status = 2131297267;
                    
                    public const int textview_expense_approval_edit_submitted_by = 2131297268;
                    
                    public const int textview_expense_approval_fixedrate_amount = 2131297269;
                    
                    public const int textview_expense_approval_milesrate_details = 2131297270;
                    
                    public const int textview_expense_approval_view_child_detail_one = 2131297271;
                    
                    public const int textview_expense_approval_view_child_detail_one_label = 2131297272;
                    
                    public const int textview_expense_approval_view_child_detail_two = 2131297273;
                    
                    public const int textview_expense_approval_view_child_detail_two_label = 2131297274;
                    
                    public const int textview_expense_approval_view_child_hours = 2131297275;
                    
                    public const int textview_expense_approval_view_child_submittedby = 2131297276;
                    
                    public const int textview_expense_approval_view_child_submittedby_label = 2131297277;
                    
                    public const int textview_expense_approval_vote_count = 2131297278;
                    
                    public const int textview_expense_fixedrate_amount = 2131297279;
                    
                    public const int textview_expense_milesrate_details = 2131297280;
                    
                    public const int textview_expense_options = 2131297281;
                    
                    public const int textview_expense_tracking_view_amount_subtotal = 2131297282;
                    
                    public const int textview_expense_tracking_view_child_amount = 2131297283;
                    
                    public const int textview_expense_tracking_view_child_detail_one = 2131297284;
                    
                    public const int textview_expense_tracking_view_child_detail_one_label = 2131297285;
                    
                    public const int textview_expense_tracking_view_child_detail_two = 2131297286;
                    
                    public const int textview_expense_tracking_view_child_detail_two_label = 2131297287;
                    
                    public const int textview_expense_tracking_view_child_title = 2131297288;
                    
                    public const int textview_expense_tracking_view_group_title = 2131297289;
                    
                    public const int textview_expense_view_image_add_filename = 2131297290;
                    
                    public const int textview_expense_view_image_filedate = 2131297291;
                    
                    public const int textview_expense_view_image_filename = 2131297292;
                    
                    public const int textview_expense_view_image_note = 2131297293;
                    
                    public const int textview_expenseimage_add_filedate = 2131297294;
                    
                    public const int textview_expenseimage_add_filename = 2131297295;
                    
                    public const int textview_expenseimage_date = 2131297296;
                    
                    public const int textview_expenseimage_display_name = 2131297297;
                    
                    public const int textview_expenseimage_view_description = 2131297298;
                    
                    public const int textview_geotagging_details_employee_name = 2131297299;
                    
                    public const int textview_geotagging_details_report_date = 2131297300;
                    
                    public const int textview_geotagging_dialog_author = 2131297301;
                    
                    public const int textview_geotagging_dialog_distance = 2131297302;
                    
                    public const int textview_geotagging_dialog_employee_description = 2131297303;
                    
                    public const int textview_geotagging_dialog_timestamp = 2131297304;
                    
                    public const int textview_geotagging_dialog_type_header = 2131297305;
                    
                    public const int textview_geotagging_dialog_warning_message = 2131297306;
                    
                    public const int textview_geotagging_employee_name = 2131297307;
                    
                    public const int textview_geotagging_job_area_switch_label = 2131297308;
                    
                    public const int textview_geotagging_job_name = 2131297309;
                    
                    public const int textview_geotagging_no_location_switch_label = 2131297310;
                    
                    public const int textview_geotagging_options = 2131297311;
                    
                    public const int textview_geotagging_report_date = 2131297312;
                    
                    public const int textview_geotagging_timecard_distance = 2131297313;
                    
                    public const int textview_geotagging_timecard_in_out = 2131297314;
                    
                    public const int textview_geotagging_timecard_info = 2131297315;
                    
                    public const int textview_geotaging_criteria_no_location_warning = 2131297316;
                    
                    public const int textview_get_po_button_text = 2131297317;
                    
                    public const int textview_group_manage_count = 2131297318;
                    
                    public const int textview_group_manage_title = 2131297319;
                    
                    public const int textview_group_member_select = 2131297320;
                    
                    public const int textview_group_view_item = 2131297321;
                    
                    public const int textview_itemlist_child = 2131297322;
                    
                    public const int textview_itemlist_group = 2131297323;
                    
                    public const int textview_jobfile_add_filedate = 2131297324;
                    
                    public const int textview_jobfile_add_filename = 2131297325;
                    
                    public const int textview_jobfiles_view_child_caption = 2131297326;
                    
                    public const int textview_jobfiles_view_child_date = 2131297327;
                    
                    public const int textview_jobfiles_view_child_imagename = 2131297328;
                    
                    public const int textview_jobfiles_view_emptyview = 2131297329;
                    
                    public const int textview_jobfiles_view_group_title = 2131297330;
                    
                    public const int textview_login_forgot = 2131297331;
                    
                    public const int textview_material_item_validation_title = 2131297332;
                    
                    public const int textview_material_view_child_detail = 2131297333;
                    
                    public const int textview_material_view_child_hours = 2131297334;
                    
                    public const int textview_material_view_child_title = 2131297335;
                    
                    public const int textview_material_view_group_hours = 2131297336;
                    
                    public const int textview_material_view_group_title = 2131297337;
                    
                    public const int textview_multiitemlist_child = 2131297338;
                    
                    public const int textview_multiitemlist_group = 2131297339;
                    
                    public const int textview_navigation_header_company_name = 2131297340;
                    
                    public const int textview_navigation_header_user_name = 2131297341;
                    
                    public const int textview_navigation_menu_child_title = 2131297342;
                    
                    public const int textview_navigation_menu_group_title = 2131297343;
                    
                    public const int textview_no_location_count = 2131297344;
                    
                    public const int textview_note_view_child_detail = 2131297345;
                    
                    public const int textview_note_view_child_hours = 2131297346;
                    
                    public const int textview_note_view_child_title = 2131297347;
                    
                    public const int textview_note_view_group_hours = 2131297348;
                    
                    public const int textview_note_view_group_title = 2131297349;
                    
                    public const int textview_po_item_detail_full_description = 2131297350;
                    
                    public const int textview_po_view_child_amount = 2131297351;
                    
                    public const int textview_po_view_child_detail_item = 2131297352;
                    
                    public const int textview_po_view_child_detail_one = 2131297353;
                    
                    public const int textview_po_view_child_detail_two = 2131297354;
                    
                    public const int textview_po_view_child_title = 2131297355;
                    
                    public const int textview_po_view_collapse = 2131297356;
                    
                    public const int textview_po_view_expand = 2131297357;
                    
                    public const int textview_po_view_group_title = 2131297358;
                    
                    public const int textview_po_view_select = 2131297359;
                    
                    public const int textview_quantitycomplete_add_options = 2131297360;
                    
                    public const int textview_quantitycomplete_view_child_detail = 2131297361;
                    
                    public const int textview_quantitycomplete_view_child_hours = 2131297362;
                    
                    public const int textview_quantitycomplete_view_child_title = 2131297363;
                    
                    public const int textview_quantitycomplete_view_group_hours = 2131297364;
                    
                    public const int textview_quantitycomplete_view_group_title = 2131297365;
                    
                    public const int textview_releasenotes_title = 2131297366;
                    
                    public const int textview_required_fields_warning = 2131297367;
                    
                    public const int textview_rfc_add_options = 2131297368;
                    
                    public const int textview_rfc_view_child_detail = 2131297369;
                    
                    public const int textview_rfc_view_child_hours = 2131297370;
                    
                    public const int textview_rfc_view_child_title = 2131297371;
                    
                    public const int textview_rfc_view_group_hours = 2131297372;
                    
                    public const int textview_rfc_view_group_title = 2131297373;
                    
                    public const int textview_send_database_message = 2131297374;
                    
                    public const int textview_send_database_title = 2131297375;
                    
                    public const int textview_set_default_dialog_cancel = 2131297376;
                    
                    public const int textview_set_default_dialog_clear = 2131297377;
                    
                    public const int textview_set_default_dialog_save = 2131297378;
                    
                    public const int textview_set_default_dialog_title = 2131297379;
                    
                    public const int textview_settings_title = 2131297380;
                    
                    public const int textview_sign_out_dialog_progress = 2131297381;
                    
                    public const int textview_signatures_employee_queue_employee = 2131297382;
                    
                    public const int textview_signatures_employee_queue_payperiods = 2131297383;
                    
                    public const int textview_sync_data_dialog_progress = 2131297384;
                    
                    public const int textview_system_log_detail_view_child_detail = 2131297385;
                    
                    public const int textview_system_log_detail_view_group_title = 2131297386;
                    
                    public const int textview_system_log_view_client_id = 2131297387;
                    
                    public const int textview_system_log_view_date = 2131297388;
                    
                    public const int textview_system_log_view_id = 2131297389;
                    
                    public const int textview_system_log_view_message = 2131297390;
                    
                    public const int textview_system_log_view_user_id = 2131297391;
                    
                    public const int textview_timecard_approval_edit_rejection_note = 2131297392;
                    
                    public const int textview_timecard_approval_edit_status = 2131297393;
                    
                    public const int textview_timecard_approval_edit_submitted_by = 2131297394;
                    
                    public const int textview_timecard_approval_review_child_approval_count = 2131297395;
                    
                    public const int textview_timecard_approval_review_child_costcode = 2131297396;
                    
                    public const int textview_timecard_approval_review_child_earncode = 2131297397;
                    
                    public const int textview_timecard_approval_review_child_employee = 2131297398;
                    
                    public const int textview_timecard_approval_review_child_hours = 2131297399;
                    
                    public const int textview_timecard_approval_review_child_job = 2131297400;
                    
                    public const int textview_timecard_approval_review_child_phase = 2131297401;
                    
                    public const int textview_timecard_approval_review_child_submittedby = 2131297402;
                    
                    public const int textview_timecard_approval_review_group_detail = 2131297403;
                    
                    public const int textview_timecard_approval_review_group_hours = 2131297404;
                    
                    public const int textview_timecard_approval_review_group_status = 2131297405;
                    
                    public const int textview_timecard_approval_review_group_title = 2131297406;
                    
                    public const int textview_timecard_approval_view_child_approval_count = 2131297407;
                    
                    public const int textview_timecard_approval_view_child_costcode = 2131297408;
                    
                    public const int textview_timecard_approval_view_child_earncode = 2131297409;
                    
                    public const int textview_timecard_approval_view_child_employee = 2131297410;
                    
                    public const int textview_timecard_approval_view_child_hours = 2131297411;
                    
                    public const int textview_timecard_approval_view_child_job = 2131297412;
                    
                    public const int textview_timecard_approval_view_child_phase = 2131297413;
                    
                    public const int textview_timecard_approval_view_child_submittedby = 2131297414;
                    
                    public const int textview_timecard_approval_view_group_detail = 2131297415;
                    
                    public const int textview_timecard_approval_view_group_hours = 2131297416;
                    
                    public const int textview_timecard_approval_view_group_status = 2131297417;
                    
                    public const int textview_timecard_approval_view_group_title = 2131297418;
                    
                    public const int textview_timecard_approval_vote_count = 2131297419;
                    
                    public const int textview_timecard_approvals_review_select = 2131297420;
                    
                    public const int textview_timecard_approvals_review_sort = 2131297421;
                    
                    public const int textview_timecard_approvals_view_select = 2131297422;
                    
                    public const int textview_timecard_approvals_view_sort = 2131297423;
                    
                    public const int textview_timecard_options = 2131297424;
                    
                    public const int textview_timecard_rejection_edit_rejected_by = 2131297425;
                    
                    public const int textview_timecard_rejection_edit_rejection_note = 2131297426;
                    
                    public const int textview_timecard_rejection_edit_status = 2131297427;
                    
                    public const int textview_timecard_rejection_view_child_costcode = 2131297428;
                    
                    public const int textview_timecard_rejection_view_child_earncode = 2131297429;
                    
                    public const int textview_timecard_rejection_view_child_employee = 2131297430;
                    
                    public const int textview_timecard_rejection_view_child_hours = 2131297431;
                    
                    public const int textview_timecard_rejection_view_child_job = 2131297432;
                    
                    public const int textview_timecard_rejection_view_child_phase = 2131297433;
                    
                    public const int textview_timecard_rejection_view_child_rejectedby = 2131297434;
                    
                    public const int textview_timecard_rejection_view_group_detail = 2131297435;
                    
                    public const int textview_timecard_rejection_view_group_hours = 2131297436;
                    
                    public const int textview_timecard_rejection_view_group_title = 2131297437;
                    
                    public const int textview_timecard_rejections_view_select = 2131297438;
                    
                    public const int textview_timecard_rejections_view_sort = 2131297439;
                    
                    public const int textview_timecard_view_child_detail = 2131297440;
                    
                    public const int textview_timecard_view_child_hours = 2131297441;
                    
                    public const int textview_timecard_view_child_title = 2131297442;
                    
                    public const int textview_timecard_view_group_hours = 2131297443;
                    
                    public const int textview_timecard_view_group_title = 2131297444;
                    
                    public const int textview_weather_add_options = 2131297445;
                    
                    public const int textview_weather_view_child_detail = 2131297446;
                    
                    public const int textview_weather_view_child_hours = 2131297447;
                    
                    public const int textview_weather_view_child_title = 2131297448;
                    
                    public const int textview_weather_view_group_hours = 2131297449;
                    
                    public const int textview_weather_view_group_title = 2131297450;
                    
                    public const int textview_weatherforecast_day = 2131297451;
                    
                    public const int textview_weatherforecast_temperature = 2131297452;
                    
                    public const int time = 2131297453;
                    
                    public const int TimecardReviewCollapseAll = 2131296273;
                    
                    public const int TimecardReviewHeaderEmployee = 2131296274;
                    
                    public const int TimecardReviewHeaderHours = 2131296275;
                    
                    public const int TimecardReviewHeaderLayout = 2131296276;
                    
                    public const int timecardReviewItemList = 2131297458;
                    
                    public const int TimecardReviewLabel = 2131296277;
                    
                    public const int TimecardReviewLayout = 2131296278;
                    
                    public const int TimecardReviewList = 2131296279;
                    
                    public const int timecardReviewScrollview = 2131297459;
                    
                    public const int timeInLabel = 2131297454;
                    
                    public const int timeInText = 2131297455;
                    
                    public const int timeOutLabel = 2131297456;
                    
                    public const int timeOutText = 2131297457;
                    
                    public const int title = 2131297460;
                    
                    public const int titleDividerNoCustom = 2131297461;
                    
                    public const int title_template = 2131297462;
                    
                    public const int toolbar = 2131297463;
                    
                    public const int toolbar_layout = 2131297464;
                    
                    public const int toolbar_timecard_approvals_manage = 2131297465;
                    
                    public const int toolbar_timecard_approvals_view_options = 2131297466;
                    
                    public const int toolbar_timecard_rejections_manage = 2131297467;
                    
                    public const int top = 2131297468;
                    
                    public const int topPanel = 2131297469;
                    
                    public const int TotalContainer = 2131296280;
                    
                    public const int TotalHoursLabel = 2131296281;
                    
                    public const int TotalLabel = 2131296282;
                    
                    public const int touch_outside = 2131297470;
                    
                    public const int transition_current_scene = 2131297471;
                    
                    public const int transition_layout_save = 2131297472;
                    
                    public const int transition_position = 2131297473;
                    
                    public const int transition_scene_layoutid_cache = 2131297474;
                    
                    public const int transition_transform = 2131297475;
                    
                    public const int txtAttributionText = 2131297476;
                    
                    public const int txt_employees_label = 2131297477;
                    
                    public const int txt_options = 2131297478;
                    
                    public const int txt_required = 2131297479;
                    
                    public const int txt_week_count_1 = 2131297480;
                    
                    public const int uniform = 2131297481;
                    
                    public const int up = 2131297482;
                    
                    public const int useLogo = 2131297483;
                    
                    public const int vendor_warehouse_layout = 2131297484;
                    
                    public const int view_expense_image_webview = 2131297485;
                    
                    public const int view_offset_helper = 2131297486;
                    
                    public const int viewpager = 2131297487;
                    
                    public const int viewpager_expense_fragment = 2131297488;
                    
                    public const int viewpager_note_fragment = 2131297489;
                    
                    public const int viewpager_purchase_order_fragment = 2131297490;
                    
                    public const int viewpager_quantitycomplete = 2131297491;
                    
                    public const int viewpager_timecard_approvals_manage = 2131297492;
                    
                    public const int viewpager_timecard_fragment = 2131297493;
                    
                    public const int viewpager_timecard_rejections_manage = 2131297494;
                    
                    public const int viewpager_weather = 2131297495;
                    
                    public const int viewstub_expandablelistview_progressable = 2131297496;
                    
                    public const int viewstub_formfield = 2131297497;
                    
                    public const int viewswitcher_about = 2131297498;
                    
                    public const int viewswitcher_login_signin = 2131297499;
                    
                    public const int visible = 2131297500;
                    
                    public const int webview = 2131297501;
                    
                    public const int webview_expenseimage_thumbnail = 2131297502;
                    
                    public const int wide = 2131297503;
                    
                    public const int window = 2131297504;
                    
                    public const int withText = 2131297505;
                    
                    public const int wrap_content = 2131297506;
        }
    }
}
#pragma warning restore 1591
