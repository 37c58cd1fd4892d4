/*
 * Group model with a member count, an in-memory member list and a recent-use order. Unlike its
 * siblings it declares no primary key and does not implement ISyncTable.
 */
using System.Collections.Generic;
using CasSettings = CALBETOR.Mobile.FL.Domain.Library.CloudStorage.Settings;
using CALBETOR.Mobile.FL.Domain.Library.Contracts;
using SQLite;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Settings
{
    public class Group : CasSettings.Group, IRecentlyUsedItems
    {
        public int MemberCount { get; set; }

        /// <summary>
        /// Ignored by any table mapping and not initialised, so it stays null until assigned.
        /// </summary>
        [Ignore]
        public List<GroupMember> GroupMembers { get; set; }

        [Ignore]
        public int? RecentlyUsedOrder { get; set; }
    }
}
