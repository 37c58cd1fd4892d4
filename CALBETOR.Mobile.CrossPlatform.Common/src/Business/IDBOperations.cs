using CALBETOR.Mobile.Common.Domain.Library.Contracts;
using CALBETOR.Mobile.CrossPlatform.Common.Library;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.CrossPlatform.Common.Business
{
    /// <summary>
    /// The database operations the business classes are given; DBOperations implements it over
    /// BaseDBOperations.
    /// </summary>
    public interface IDBOperations : IBaseDBOperations
    {
        /// <summary>
        /// Declared here again so that a null filter, GetAsync&lt;T&gt;(null), picks this overload
        /// over the one that takes an id. A null expression returns every row.
        /// </summary>
        new Task<List<T>> GetAsync<T>(Expression<Func<T, bool>> expression = null) where T : IBaseTable, new();
    }
}
