/*
 * Holds any .NET value inside a Java object for Java-typed Android APIs.
 */
using System;

using Java.Lang;

namespace CALBETOR.Mobile.FL.Android.Utils
{
    public class JavaObjectWrapper<T> : Java.Lang.Object
    {
        public T Obj { get; set; }
    }
}
