// Stand-in for the framework's Android.Resource (android.R) of Mono.Android: the framework resource ids the app names.
namespace Android
{
    public sealed partial class Resource
    {
        public sealed partial class Id
        {
            public const int Home = 0x0102002c;
            public const int Content = 0x01020002;
            public const int Text1 = 0x01020014;
            public const int Text2 = 0x01020015;
            public const int Message = 0x0102000b;
            public const int Title = 0x01020016;
            public const int Button1 = 0x01020019;
            public const int Button2 = 0x0102001a;
            public const int Button3 = 0x0102001b;
            public const int Empty = 0x01020004;
            public const int List = 0x0102000a;
            public const int Icon = 0x01020006;
            public const int Checkbox = 0x01020001;
        }

        public sealed partial class Layout
        {
            public const int SimpleSpinnerItem = 0x01090008;
            public const int SimpleSpinnerDropDownItem = 0x01090009;
            public const int SimpleListItem1 = 0x01090003;
            public const int SimpleListItem2 = 0x01090004;
            public const int SimpleListItemChecked = 0x01090005;
            public const int SimpleListItemSingleChoice = 0x0109000f;
            public const int SimpleListItemMultipleChoice = 0x01090010;
            public const int SimpleDropDownItem1Line = 0x0109000a;
            public const int SelectDialogItem = 0x01090011;
            public const int SelectDialogSingleChoice = 0x01090012;
        }

        public sealed partial class Color
        {
            public const int Transparent = 0x0106000d;
            public const int Black = 0x0106000c;
            public const int White = 0x0106000b;
            public const int Darker_gray = 0x01060000;
            public const int HoloRedDark = 0x01060016;
            public const int HoloGreenDark = 0x01060015;
        }

        public sealed partial class Attribute
        {
            public const int StateChecked = 0x010100a0;
            public const int StatePressed = 0x010100a7;
            public const int StateEnabled = 0x0101009e;
            public const int StateSelected = 0x010100a1;
            public const int StateFocused = 0x0101009c;
            public const int SelectableItemBackground = 0x0101030e;
            public const int ColorAccent = 0x01010435;
            public const int ColorPrimary = 0x01010433;
            public const int ActionBarSize = 0x010102eb;
        }

        public sealed partial class Drawable
        {
            public const int IcDialogAlert = 0x01080027;
            public const int IcDialogInfo = 0x0108009b;
            public const int IcMenuCamera = 0x0108003f;
            public const int IcMenuGallery = 0x0108004b;
            public const int IcMenuDelete = 0x0108003c;
            public const int IcMenuSearch = 0x01080042;
        }

        public sealed partial class String
        {
            public const int Ok = 0x0104000a;
            public const int Cancel = 0x01040000;
            public const int Yes = 0x01040013;
            public const int No = 0x01040009;
        }

        public sealed partial class Style
        {
            public const int ThemeHoloLightDialog = 0x0103006f;
            public const int ThemeMaterialLightDialog = 0x01030217;
            public const int ThemeDeviceDefaultLightDialog = 0x010301c3;
        }
    }
}
