/*
 * Declares an empty attribute that carries no data and only marks whatever it is applied to.
 */
using System;

namespace CALBETOR.Mobile.FL.Android
{
    /// <summary>
    /// With no AttributeUsage, it can be applied to any target, once per element.
    /// </summary>
    public class ServiceDependencyAttribute : Attribute
    {
        public ServiceDependencyAttribute() : base()
        { }
    }
}
