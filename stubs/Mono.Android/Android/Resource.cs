// Stand-in for the framework's Android.Resource (android.R) of Mono.Android: the framework resource ids the app names.
namespace Android
{
    public sealed partial class Resource
    {
        public sealed partial class Id
        {
            /// <summary>
            /// This stub declares only these few framework ids, whereas Mono.Android's Resource
            /// declares every one.
            /// </summary>
            public const int Home = 0x0102002c;
            public const int Message = 0x0102000b;
            public const int Text1 = 0x01020014;
        }

        public sealed partial class Layout
        {
            public const int SimpleSpinnerItem = 0x01090008;
            public const int SimpleSpinnerDropDownItem = 0x01090009;
        }

        public sealed partial class Color
        {
            public const int Transparent = 0x0106000d;
        }

        public sealed partial class Attribute
        {
            public const int StateChecked = 0x010100a0;
            public const int SelectableItemBackground = 0x0101030e;
        }

        public sealed partial class String
        {
            public const int Ok = 0x0104000a;
            public const int Cancel = 0x01040000;
        }
    }
}
