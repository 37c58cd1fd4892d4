/*
 * Holds one app build record: a platform ID, a build number, a required flag, and effective and
 * creation dates, with no base class, attributes or behaviour of its own.
 */
using System;
using SQLite;
using System.ComponentModel.DataAnnotations;
using CALBETOR.Mobile.Common.Domain.Library;
using Newtonsoft.Json;
using CALBETOR.Mobile.Common.Domain.Library.Sync;
using CALBETOR.Mobile.Common.Domain.Library.Contracts;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage
{
    public class AppVersion
    {
        public int AppVersionID { get; set; }
        public int AppPlatformID { get; set; }
        public int BuildNumber { get; set; }
        public bool IsRequired { get; set; }
        public DateTime EffectiveDate { get; set; }
        public DateTime CreateDate { get; set; }
    }

}
