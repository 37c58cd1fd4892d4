// Stand-in for the resource class of the Xamarin.Controls signature pad library: the ids the app's
// Resource.designer.cs UpdateIdValues assigns from its own resource numbers.
namespace Xamarin.Controls
{
    public partial class Resource
    {
        public partial class Attribute
        {
            public static int captionText = 2130771968;
            public static int captionTextColor = 2130771969;
            public static int captionTextSize = 2130771970;
            public static int clearLabelText = 2130771971;
            public static int clearLabelTextColor = 2130771972;
            public static int clearLabelTextSize = 2130771973;
            public static int signatureLineColor = 2130771974;
            public static int signatureLineSpacing = 2130771975;
            public static int signatureLineWidth = 2130771976;
            public static int signaturePromptText = 2130771977;
            public static int signaturePromptTextColor = 2130771978;
            public static int signaturePromptTextSize = 2130771979;
            public static int strokeColor = 2130771980;
            public static int strokeWidth = 2130771981;
        }

        public partial class Color
        {
            public static int signature_pad_dark_color = 2130837504;
            public static int signature_pad_light_color = 2130837505;
        }

        public partial class Dimension
        {
            public static int signature_pad_font_size = 2130903040;
            public static int signature_pad_line_thickness = 2130903041;
            public static int signature_pad_narrow_spacing = 2130903042;
            public static int signature_pad_wide_spacing = 2130903043;
        }

        public partial class Drawable
        {
            public static int signature_pad_background = 2130968576;
        }

        public partial class Id
        {
            public static int background_image = 2131034112;
            public static int caption = 2131034113;
            public static int clear_label = 2131034114;
            public static int signature_canvas = 2131034115;
            public static int signature_line = 2131034116;
            public static int signature_prompt = 2131034117;
        }

        public partial class Layout
        {
            public static int signature_pad_layout = 2131099648;
        }

        public partial class String
        {
            public static int signature_pad_caption_text = 2131165184;
            public static int signature_pad_clear_label_text = 2131165185;
            public static int signature_pad_prompt_text = 2131165186;
        }

        public partial class Styleable
        {
            public static int[] SignaturePadView = new int[]
            {
                2130771968, 2130771969, 2130771970, 2130771971, 2130771972, 2130771973, 2130771974,
                2130771975, 2130771976, 2130771977, 2130771978, 2130771979, 2130771980, 2130771981,
            };

            public static int SignaturePadView_captionText = 0;
            public static int SignaturePadView_captionTextColor = 1;
            public static int SignaturePadView_captionTextSize = 2;
            public static int SignaturePadView_clearLabelText = 3;
            public static int SignaturePadView_clearLabelTextColor = 4;
            public static int SignaturePadView_clearLabelTextSize = 5;
            public static int SignaturePadView_signatureLineColor = 6;
            public static int SignaturePadView_signatureLineSpacing = 7;
            public static int SignaturePadView_signatureLineWidth = 8;
            public static int SignaturePadView_signaturePromptText = 9;
            public static int SignaturePadView_signaturePromptTextColor = 10;
            public static int SignaturePadView_signaturePromptTextSize = 11;
            public static int SignaturePadView_strokeColor = 12;
            public static int SignaturePadView_strokeWidth = 13;
        }
    }
}
