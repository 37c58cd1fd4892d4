namespace CALBETOR.Mobile.FL.Android {
	
	
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {
		
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public static void UpdateIdValues() {
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Attribute.font = global::CALBETOR.Mobile.FL.Android.Resource.Attribute.font;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Attribute.fontProviderAuthority = global::CALBETOR.Mobile.FL.Android.Resource.Attribute.fontProviderAuthority;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Attribute.fontProviderCerts = global::CALBETOR.Mobile.FL.Android.Resource.Attribute.fontProviderCerts;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Attribute.fontProviderFetchStrategy = global::CALBETOR.Mobile.FL.Android.Resource.Attribute.fontProviderFetchStrategy;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Attribute.fontProviderFetchTimeout = global::CALBETOR.Mobile.FL.Android.Resource.Attribute.fontProviderFetchTimeout;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Attribute.fontProviderPackage = global::CALBETOR.Mobile.FL.Android.Resource.Attribute.fontProviderPackage;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Attribute.fontProviderQuery = global::CALBETOR.Mobile.FL.Android.Resource.Attribute.fontProviderQuery;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Attribute.fontStyle = global::CALBETOR.Mobile.FL.Android.Resource.Attribute.fontStyle;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Attribute.fontWeight = global::CALBETOR.Mobile.FL.Android.Resource.Attribute.fontWeight;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Boolean.abc_action_bar_embed_tabs = global::CALBETOR.Mobile.FL.Android.Resource.Boolean.abc_action_bar_embed_tabs;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Color.notification_action_color_filter = global::CALBETOR.Mobile.FL.Android.Resource.Color.notification_action_color_filter;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Color.notification_icon_bg_color = global::CALBETOR.Mobile.FL.Android.Resource.Color.notification_icon_bg_color;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Color.ripple_material_light = global::CALBETOR.Mobile.FL.Android.Resource.Color.ripple_material_light;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Color.secondary_text_default_material_light = global::CALBETOR.Mobile.FL.Android.Resource.Color.secondary_text_default_material_light;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Dimension.compat_button_inset_horizontal_material = global::CALBETOR.Mobile.FL.Android.Resource.Dimension.compat_button_inset_horizontal_material;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Dimension.compat_button_inset_vertical_material = global::CALBETOR.Mobile.FL.Android.Resource.Dimension.compat_button_inset_vertical_material;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Dimension.compat_button_padding_horizontal_material = global::CALBETOR.Mobile.FL.Android.Resource.Dimension.compat_button_padding_horizontal_material;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Dimension.compat_button_padding_vertical_material = global::CALBETOR.Mobile.FL.Android.Resource.Dimension.compat_button_padding_vertical_material;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Dimension.compat_control_corner_material = global::CALBETOR.Mobile.FL.Android.Resource.Dimension.compat_control_corner_material;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Dimension.notification_action_icon_size = global::CALBETOR.Mobile.FL.Android.Resource.Dimension.notification_action_icon_size;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Dimension.notification_action_text_size = global::CALBETOR.Mobile.FL.Android.Resource.Dimension.notification_action_text_size;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Dimension.notification_big_circle_margin = global::CALBETOR.Mobile.FL.Android.Resource.Dimension.notification_big_circle_margin;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Dimension.notification_content_margin_start = global::CALBETOR.Mobile.FL.Android.Resource.Dimension.notification_content_margin_start;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Dimension.notification_large_icon_height = global::CALBETOR.Mobile.FL.Android.Resource.Dimension.notification_large_icon_height;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Dimension.notification_large_icon_width = global::CALBETOR.Mobile.FL.Android.Resource.Dimension.notification_large_icon_width;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Dimension.notification_main_column_padding_top = global::CALBETOR.Mobile.FL.Android.Resource.Dimension.notification_main_column_padding_top;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Dimension.notification_media_narrow_margin = global::CALBETOR.Mobile.FL.Android.Resource.Dimension.notification_media_narrow_margin;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Dimension.notification_right_icon_size = global::CALBETOR.Mobile.FL.Android.Resource.Dimension.notification_right_icon_size;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Dimension.notification_right_side_padding_top = global::CALBETOR.Mobile.FL.Android.Resource.Dimension.notification_right_side_padding_top;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Dimension.notification_small_icon_background_padding = global::CALBETOR.Mobile.FL.Android.Resource.Dimension.notification_small_icon_background_padding;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Dimension.notification_small_icon_size_as_large = global::CALBETOR.Mobile.FL.Android.Resource.Dimension.notification_small_icon_size_as_large;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Dimension.notification_subtext_size = global::CALBETOR.Mobile.FL.Android.Resource.Dimension.notification_subtext_size;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Dimension.notification_top_pad = global::CALBETOR.Mobile.FL.Android.Resource.Dimension.notification_top_pad;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Dimension.notification_top_pad_large_text = global::CALBETOR.Mobile.FL.Android.Resource.Dimension.notification_top_pad_large_text;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Drawable.notification_action_background = global::CALBETOR.Mobile.FL.Android.Resource.Drawable.notification_action_background;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Drawable.notification_bg = global::CALBETOR.Mobile.FL.Android.Resource.Drawable.notification_bg;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Drawable.notification_bg_low = global::CALBETOR.Mobile.FL.Android.Resource.Drawable.notification_bg_low;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Drawable.notification_bg_low_normal = global::CALBETOR.Mobile.FL.Android.Resource.Drawable.notification_bg_low_normal;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Drawable.notification_bg_low_pressed = global::CALBETOR.Mobile.FL.Android.Resource.Drawable.notification_bg_low_pressed;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Drawable.notification_bg_normal = global::CALBETOR.Mobile.FL.Android.Resource.Drawable.notification_bg_normal;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Drawable.notification_bg_normal_pressed = global::CALBETOR.Mobile.FL.Android.Resource.Drawable.notification_bg_normal_pressed;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Drawable.notification_icon_background = global::CALBETOR.Mobile.FL.Android.Resource.Drawable.notification_icon_background;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Drawable.notification_template_icon_bg = global::CALBETOR.Mobile.FL.Android.Resource.Drawable.notification_template_icon_bg;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Drawable.notification_template_icon_low_bg = global::CALBETOR.Mobile.FL.Android.Resource.Drawable.notification_template_icon_low_bg;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Drawable.notification_tile_bg = global::CALBETOR.Mobile.FL.Android.Resource.Drawable.notification_tile_bg;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Drawable.notify_panel_notification_icon_bg = global::CALBETOR.Mobile.FL.Android.Resource.Drawable.notify_panel_notification_icon_bg;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Id.actions = global::CALBETOR.Mobile.FL.Android.Resource.Id.actions;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Id.action_container = global::CALBETOR.Mobile.FL.Android.Resource.Id.action_container;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Id.action_divider = global::CALBETOR.Mobile.FL.Android.Resource.Id.action_divider;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Id.action_image = global::CALBETOR.Mobile.FL.Android.Resource.Id.action_image;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Id.action_text = global::CALBETOR.Mobile.FL.Android.Resource.Id.action_text;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Id.async = global::CALBETOR.Mobile.FL.Android.Resource.Id.async;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Id.blocking = global::CALBETOR.Mobile.FL.Android.Resource.Id.blocking;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Id.chronometer = global::CALBETOR.Mobile.FL.Android.Resource.Id.chronometer;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Id.forever = global::CALBETOR.Mobile.FL.Android.Resource.Id.forever;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Id.icon = global::CALBETOR.Mobile.FL.Android.Resource.Id.icon;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Id.icon_group = global::CALBETOR.Mobile.FL.Android.Resource.Id.icon_group;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Id.info = global::CALBETOR.Mobile.FL.Android.Resource.Id.info;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Id.italic = global::CALBETOR.Mobile.FL.Android.Resource.Id.italic;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Id.line1 = global::CALBETOR.Mobile.FL.Android.Resource.Id.line1;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Id.line3 = global::CALBETOR.Mobile.FL.Android.Resource.Id.line3;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Id.normal = global::CALBETOR.Mobile.FL.Android.Resource.Id.normal;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Id.notification_background = global::CALBETOR.Mobile.FL.Android.Resource.Id.notification_background;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Id.notification_main_column = global::CALBETOR.Mobile.FL.Android.Resource.Id.notification_main_column;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Id.notification_main_column_container = global::CALBETOR.Mobile.FL.Android.Resource.Id.notification_main_column_container;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Id.right_icon = global::CALBETOR.Mobile.FL.Android.Resource.Id.right_icon;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Id.right_side = global::CALBETOR.Mobile.FL.Android.Resource.Id.right_side;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Id.tag_transition_group = global::CALBETOR.Mobile.FL.Android.Resource.Id.tag_transition_group;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Id.text = global::CALBETOR.Mobile.FL.Android.Resource.Id.text;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Id.text2 = global::CALBETOR.Mobile.FL.Android.Resource.Id.text2;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Id.time = global::CALBETOR.Mobile.FL.Android.Resource.Id.time;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Id.title = global::CALBETOR.Mobile.FL.Android.Resource.Id.title;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Integer.status_bar_notification_info_maxnum = global::CALBETOR.Mobile.FL.Android.Resource.Integer.status_bar_notification_info_maxnum;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Layout.notification_action = global::CALBETOR.Mobile.FL.Android.Resource.Layout.notification_action;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Layout.notification_action_tombstone = global::CALBETOR.Mobile.FL.Android.Resource.Layout.notification_action_tombstone;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Layout.notification_template_custom_big = global::CALBETOR.Mobile.FL.Android.Resource.Layout.notification_template_custom_big;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Layout.notification_template_icon_group = global::CALBETOR.Mobile.FL.Android.Resource.Layout.notification_template_icon_group;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Layout.notification_template_part_chronometer = global::CALBETOR.Mobile.FL.Android.Resource.Layout.notification_template_part_chronometer;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Layout.notification_template_part_time = global::CALBETOR.Mobile.FL.Android.Resource.Layout.notification_template_part_time;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.String.Approved = global::CALBETOR.Mobile.FL.Android.Resource.String.Approved;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.String.GoogleApiKey = global::CALBETOR.Mobile.FL.Android.Resource.String.GoogleApiKey;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.String.Rejected = global::CALBETOR.Mobile.FL.Android.Resource.String.Rejected;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.String.status_bar_notification_info_overflow = global::CALBETOR.Mobile.FL.Android.Resource.String.status_bar_notification_info_overflow;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.String.Unreviewed = global::CALBETOR.Mobile.FL.Android.Resource.String.Unreviewed;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Style.TextAppearance_Compat_Notification = global::CALBETOR.Mobile.FL.Android.Resource.Style.TextAppearance_Compat_Notification;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Style.TextAppearance_Compat_Notification_Info = global::CALBETOR.Mobile.FL.Android.Resource.Style.TextAppearance_Compat_Notification_Info;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Style.TextAppearance_Compat_Notification_Line2 = global::CALBETOR.Mobile.FL.Android.Resource.Style.TextAppearance_Compat_Notification_Line2;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Style.TextAppearance_Compat_Notification_Time = global::CALBETOR.Mobile.FL.Android.Resource.Style.TextAppearance_Compat_Notification_Time;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Style.TextAppearance_Compat_Notification_Title = global::CALBETOR.Mobile.FL.Android.Resource.Style.TextAppearance_Compat_Notification_Title;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Style.Widget_Compat_NotificationActionContainer = global::CALBETOR.Mobile.FL.Android.Resource.Style.Widget_Compat_NotificationActionContainer;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Style.Widget_Compat_NotificationActionText = global::CALBETOR.Mobile.FL.Android.Resource.Style.Widget_Compat_NotificationActionText;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Styleable.FontFamily = global::CALBETOR.Mobile.FL.Android.Resource.Styleable.FontFamily;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Styleable.FontFamilyFont = global::CALBETOR.Mobile.FL.Android.Resource.Styleable.FontFamilyFont;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Styleable.FontFamilyFont_android_font = global::CALBETOR.Mobile.FL.Android.Resource.Styleable.FontFamilyFont_android_font;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Styleable.FontFamilyFont_android_fontStyle = global::CALBETOR.Mobile.FL.Android.Resource.Styleable.FontFamilyFont_android_fontStyle;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Styleable.FontFamilyFont_android_fontWeight = global::CALBETOR.Mobile.FL.Android.Resource.Styleable.FontFamilyFont_android_fontWeight;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Styleable.FontFamilyFont_font = global::CALBETOR.Mobile.FL.Android.Resource.Styleable.FontFamilyFont_font;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Styleable.FontFamilyFont_fontStyle = global::CALBETOR.Mobile.FL.Android.Resource.Styleable.FontFamilyFont_fontStyle;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Styleable.FontFamilyFont_fontWeight = global::CALBETOR.Mobile.FL.Android.Resource.Styleable.FontFamilyFont_fontWeight;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Styleable.FontFamily_fontProviderAuthority = global::CALBETOR.Mobile.FL.Android.Resource.Styleable.FontFamily_fontProviderAuthority;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Styleable.FontFamily_fontProviderCerts = global::CALBETOR.Mobile.FL.Android.Resource.Styleable.FontFamily_fontProviderCerts;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Styleable.FontFamily_fontProviderFetchStrategy = global::CALBETOR.Mobile.FL.Android.Resource.Styleable.FontFamily_fontProviderFetchStrategy;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Styleable.FontFamily_fontProviderFetchTimeout = global::CALBETOR.Mobile.FL.Android.Resource.Styleable.FontFamily_fontProviderFetchTimeout;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Styleable.FontFamily_fontProviderPackage = global::CALBETOR.Mobile.FL.Android.Resource.Styleable.FontFamily_fontProviderPackage;
			global::CALBETOR.Mobile.FL.Android.Shared.Resource.Styleable.FontFamily_fontProviderQuery = global::CALBETOR.Mobile.FL.Android.Resource.Styleable.FontFamily_fontProviderQuery;
			global::Xamarin.Controls.Resource.Attribute.captionText = global::CALBETOR.Mobile.FL.Android.Resource.Attribute.captionText;
			global::Xamarin.Controls.Resource.Attribute.captionTextColor = global::CALBETOR.Mobile.FL.Android.Resource.Attribute.captionTextColor;
			global::Xamarin.Controls.Resource.Attribute.captionTextSize = global::CALBETOR.Mobile.FL.Android.Resource.Attribute.captionTextSize;
			global::Xamarin.Controls.Resource.Attribute.clearLabelText = global::CALBETOR.Mobile.FL.Android.Resource.Attribute.clearLabelText;
			global::Xamarin.Controls.Resource.Attribute.clearLabelTextColor = global::CALBETOR.Mobile.FL.Android.Resource.Attribute.clearLabelTextColor;
			global::Xamarin.Controls.Resource.Attribute.clearLabelTextSize = global::CALBETOR.Mobile.FL.Android.Resource.Attribute.clearLabelTextSize;
			global::Xamarin.Controls.Resource.Attribute.signatureLineColor = global::CALBETOR.Mobile.FL.Android.Resource.Attribute.signatureLineColor;
			global::Xamarin.Controls.Resource.Attribute.signatureLineSpacing = global::CALBETOR.Mobile.FL.Android.Resource.Attribute.signatureLineSpacing;
			global::Xamarin.Controls.Resource.Attribute.signatureLineWidth = global::CALBETOR.Mobile.FL.Android.Resource.Attribute.signatureLineWidth;
			global::Xamarin.Controls.Resource.Attribute.signaturePromptText = global::CALBETOR.Mobile.FL.Android.Resource.Attribute.signaturePromptText;
			global::Xamarin.Controls.Resource.Attribute.signaturePromptTextColor = global::CALBETOR.Mobile.FL.Android.Resource.Attribute.signaturePromptTextColor;
			global::Xamarin.Controls.Resource.Attribute.signaturePromptTextSize = global::CALBETOR.Mobile.FL.Android.Resource.Attribute.signaturePromptTextSize;
			global::Xamarin.Controls.Resource.Attribute.strokeColor = global::CALBETOR.Mobile.FL.Android.Resource.Attribute.strokeColor;
			global::Xamarin.Controls.Resource.Attribute.strokeWidth = global::CALBETOR.Mobile.FL.Android.Resource.Attribute.strokeWidth;
			global::Xamarin.Controls.Resource.Color.signature_pad_dark_color = global::CALBETOR.Mobile.FL.Android.Resource.Color.signature_pad_dark_color;
			global::Xamarin.Controls.Resource.Color.signature_pad_light_color = global::CALBETOR.Mobile.FL.Android.Resource.Color.signature_pad_light_color;
			global::Xamarin.Controls.Resource.Dimension.signature_pad_font_size = global::CALBETOR.Mobile.FL.Android.Resource.Dimension.signature_pad_font_size;
			global::Xamarin.Controls.Resource.Dimension.signature_pad_line_thickness = global::CALBETOR.Mobile.FL.Android.Resource.Dimension.signature_pad_line_thickness;
			global::Xamarin.Controls.Resource.Dimension.signature_pad_narrow_spacing = global::CALBETOR.Mobile.FL.Android.Resource.Dimension.signature_pad_narrow_spacing;
			global::Xamarin.Controls.Resource.Dimension.signature_pad_wide_spacing = global::CALBETOR.Mobile.FL.Android.Resource.Dimension.signature_pad_wide_spacing;
			global::Xamarin.Controls.Resource.Drawable.signature_pad_background = global::CALBETOR.Mobile.FL.Android.Resource.Drawable.signature_pad_background;
			global::Xamarin.Controls.Resource.Id.background_image = global::CALBETOR.Mobile.FL.Android.Resource.Id.background_image;
			global::Xamarin.Controls.Resource.Id.caption = global::CALBETOR.Mobile.FL.Android.Resource.Id.caption;
			global::Xamarin.Controls.Resource.Id.clear_label = global::CALBETOR.Mobile.FL.Android.Resource.Id.clear_label;
			global::Xamarin.Controls.Resource.Id.signature_canvas = global::CALBETOR.Mobile.FL.Android.Resource.Id.signature_canvas;
			global::Xamarin.Controls.Resource.Id.signature_line = global::CALBETOR.Mobile.FL.Android.Resource.Id.signature_line;
			global::Xamarin.Controls.Resource.Id.signature_prompt = global::CALBETOR.Mobile.FL.Android.Resource.Id.signature_prompt;
			global::Xamarin.Controls.Resource.Layout.signature_pad_layout = global::CALBETOR.Mobile.FL.Android.Resource.Layout.signature_pad_layout;
			global::Xamarin.Controls.Resource.String.signature_pad_caption_text = global::CALBETOR.Mobile.FL.Android.Resource.String.signature_pad_caption_text;
			global::Xamarin.Controls.Resource.String.signature_pad_clear_label_text = global::CALBETOR.Mobile.FL.Android.Resource.String.signature_pad_clear_label_text;
			global::Xamarin.Controls.Resource.String.signature_pad_prompt_text = global::CALBETOR.Mobile.FL.Android.Resource.String.signature_pad_prompt_text;
			global::Xamarin.Controls.Resource.Styleable.SignaturePadView = global::CALBETOR.Mobile.FL.Android.Resource.Styleable.SignaturePadView;
			global::Xamarin.Controls.Resource.Styleable.SignaturePadView_captionText = global::CALBETOR.Mobile.FL.Android.Resource.Styleable.SignaturePadView_captionText;
			global::Xamarin.Controls.Resource.Styleable.SignaturePadView_captionTextColor = global::CALBETOR.Mobile.FL.Android.Resource.Styleable.SignaturePadView_captionTextColor;
			global::Xamarin.Controls.Resource.Styleable.SignaturePadView_captionTextSize = global::CALBETOR.Mobile.FL.Android.Resource.Styleable.SignaturePadView_captionTextSize;
			global::Xamarin.Controls.Resource.Styleable.SignaturePadView_clearLabelText = global::CALBETOR.Mobile.FL.Android.Resource.Styleable.SignaturePadView_clearLabelText;
			global::Xamarin.Controls.Resource.Styleable.SignaturePadView_clearLabelTextColor = global::CALBETOR.Mobile.FL.Android.Resource.Styleable.SignaturePadView_clearLabelTextColor;
			global::Xamarin.Controls.Resource.Styleable.SignaturePadView_clearLabelTextSize = global::CALBETOR.Mobile.FL.Android.Resource.Styleable.SignaturePadView_clearLabelTextSize;
			global::Xamarin.Controls.Resource.Styleable.SignaturePadView_signatureLineColor = global::CALBETOR.Mobile.FL.Android.Resource.Styleable.SignaturePadView_signatureLineColor;
			global::Xamarin.Controls.Resource.Styleable.SignaturePadView_signatureLineSpacing = global::CALBETOR.Mobile.FL.Android.Resource.Styleable.SignaturePadView_signatureLineSpacing;
			global::Xamarin.Controls.Resource.Styleable.SignaturePadView_signatureLineWidth = global::CALBETOR.Mobile.FL.Android.Resource.Styleable.SignaturePadView_signatureLineWidth;
			global::Xamarin.Controls.Resource.Styleable.SignaturePadView_signaturePromptText = global::CALBETOR.Mobile.FL.Android.Resource.Styleable.SignaturePadView_signaturePromptText;
			global::Xamarin.Controls.Resource.Styleable.SignaturePadView_signaturePromptTextColor = global::CALBETOR.Mobile.FL.Android.Resource.Styleable.SignaturePadView_signaturePromptTextColor;
			global::Xamarin.Controls.Resource.Styleable.SignaturePadView_signaturePromptTextSize = global::CALBETOR.Mobile.FL.Android.Resource.Styleable.SignaturePadView_signaturePromptTextSize;
			global::Xamarin.Controls.Resource.Styleable.SignaturePadView_strokeColor = global::CALBETOR.Mobile.FL.Android.Resource.Styleable.SignaturePadView_strokeColor;
			global::Xamarin.Controls.Resource.Styleable.SignaturePadView_strokeWidth = global::CALBETOR.Mobile.FL.Android.Resource.Styleable.SignaturePadView_strokeWidth;
		}
		
		public Resource() {
		}
		
		public partial class Animation {
			
			// aapt resource value: 0x7f010000
			public const int abc_fade_in = 2130771968;
			
			// aapt resource value: 0x7f010001
			public const int abc_fade_out = 2130771969;
			
			// aapt resource value: 0x7f010002
			public const int abc_grow_fade_in_from_bottom = 2130771970;
			
			// aapt resource value: 0x7f010003
			public const int abc_popup_enter = 2130771971;
			
			// aapt resource value: 0x7f010004
			public const int abc_popup_exit = 2130771972;
			
			// aapt resource value: 0x7f010005
			public const int abc_shrink_fade_out_from_bottom = 2130771973;
			
			// aapt resource value: 0x7f010006
			public const int abc_slide_in_bottom = 2130771974;
			
			// aapt resource value: 0x7f010007
			public const int abc_slide_in_top = 2130771975;
			
			// aapt resource value: 0x7f010008
			public const int abc_slide_out_bottom = 2130771976;
			
			// aapt resource value: 0x7f010009
			public const int abc_slide_out_top = 2130771977;
			
			// aapt resource value: 0x7f01000a
			public const int design_bottom_sheet_slide_in = 2130771978;
			
			// aapt resource value: 0x7f01000b
			public const int design_bottom_sheet_slide_out = 2130771979;
			
			// aapt resource value: 0x7f01000c
			public const int design_snackbar_in = 2130771980;
			
			// aapt resource value: 0x7f01000d
			public const int design_snackbar_out = 2130771981;
			
			// aapt resource value: 0x7f01000e
			public const int slide_down = 2130771982;
			
			// aapt resource value: 0x7f01000f
			public const int slide_up = 2130771983;
			
			// aapt resource value: 0x7f010010
			public const int tooltip_enter = 2130771984;
			
			// aapt resource value: 0x7f010011
			public const int tooltip_exit = 2130771985;
			
			static Animation() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Animation() {
			}
		}
		
		public partial class Animator {
			
			// aapt resource value: 0x7f020000
			public const int design_appbar_state_list_animator = 2130837504;
			
			static Animator() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Animator() {
			}
		}
		
		public partial class Array {
			
			// aapt resource value: 0x7f030009
			public const int configuration_api_environments = 2130903049;
			
			// aapt resource value: 0x7f030000
			public const int configuration_api_environment_automation = 2130903040;
			
			// aapt resource value: 0x7f030001
			public const int configuration_api_environment_demo = 2130903041;
			
			// aapt resource value: 0x7f030002
			public const int configuration_api_environment_dev = 2130903042;
			
			// aapt resource value: 0x7f030003
			public const int configuration_api_environment_preview = 2130903043;
			
			// aapt resource value: 0x7f030004
			public const int configuration_api_environment_prod = 2130903044;
			
			// aapt resource value: 0x7f030005
			public const int configuration_api_environment_qa = 2130903045;
			
			// aapt resource value: 0x7f030006
			public const int configuration_api_environment_sales = 2130903046;
			
			// aapt resource value: 0x7f030007
			public const int configuration_api_environment_staging = 2130903047;
			
			// aapt resource value: 0x7f030008
			public const int configuration_api_environment_support = 2130903048;
			
			// aapt resource value: 0x7f03000a
			public const int equipment_types = 2130903050;
			
			// aapt resource value: 0x7f03000b
			public const int equipment_view_sorttypes = 2130903051;
			
			// aapt resource value: 0x7f03000c
			public const int expense_approval_view_sorttypes = 2130903052;
			
			// aapt resource value: 0x7f03000d
			public const int expense_sort_types = 2130903053;
			
			// aapt resource value: 0x7f03000e
			public const int jobfiles_add_file_dialog_options = 2130903054;
			
			// aapt resource value: 0x7f03000f
			public const int login_forgot_options = 2130903055;
			
			// aapt resource value: 0x7f030010
			public const int login_forgot_urls = 2130903056;
			
			// aapt resource value: 0x7f030011
			public const int material_view_sorttypes = 2130903057;
			
			// aapt resource value: 0x7f030012
			public const int note_view_sorttypes = 2130903058;
			
			// aapt resource value: 0x7f030013
			public const int purchase_order_sorttypes = 2130903059;
			
			// aapt resource value: 0x7f030014
			public const int quantitycomplete_view_sorttypes = 2130903060;
			
			// aapt resource value: 0x7f030015
			public const int rfc_view_sorttypes = 2130903061;
			
			// aapt resource value: 0x7f030016
			public const int settings_group_employees = 2130903062;
			
			// aapt resource value: 0x7f030017
			public const int settings_group_equipment = 2130903063;
			
			// aapt resource value: 0x7f030018
			public const int settings_group_items = 2130903064;
			
			// aapt resource value: 0x7f030019
			public const int settings_menu_about = 2130903065;
			
			// aapt resource value: 0x7f03001a
			public const int settings_menu_dashboard = 2130903066;
			
			// aapt resource value: 0x7f03001b
			public const int settings_menu_groups = 2130903067;
			
			// aapt resource value: 0x7f03001c
			public const int settings_menu_items = 2130903068;
			
			// aapt resource value: 0x7f03001d
			public const int settings_menu_other = 2130903069;
			
			// aapt resource value: 0x7f03001e
			public const int settings_other_items = 2130903070;
			
			// aapt resource value: 0x7f03001f
			public const int settings_other_location = 2130903071;
			
			// aapt resource value: 0x7f030020
			public const int settings_other_send_database = 2130903072;
			
			// aapt resource value: 0x7f030021
			public const int timecard_approval_review_sorttypes = 2130903073;
			
			// aapt resource value: 0x7f030022
			public const int timecard_approval_view_sorttypes = 2130903074;
			
			// aapt resource value: 0x7f030023
			public const int timecard_rejection_view_sorttypes = 2130903075;
			
			// aapt resource value: 0x7f030024
			public const int timecard_types = 2130903076;
			
			// aapt resource value: 0x7f030025
			public const int timecard_view_sorttypes = 2130903077;
			
			// aapt resource value: 0x7f030026
			public const int weather_view_sorttypes = 2130903078;
			
			// aapt resource value: 0x7f030027
			public const int wind_directions = 2130903079;
			
			static Array() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Array() {
			}
		}
	}
}
#pragma warning restore 1591
