using System;

namespace TalvaNor.Services.Models.Primitives
{
    /// <summary>
    /// Extension methods for image uri primitives
    /// </summary>
    public static class Extensions
    {
        #region Public Methods

       /// <summary>
       /// Extension method to convert current item to Uri
       /// </summary>
       /// <param name="item"></param>
       /// <returns></returns>
        public static Uri ToUri(this ImageUri item)
        {
            // A null ImageUri gives a null Uri rather than an exception.
            if (item == null)
            {
                return null;
            }

            // Relies on the implicit string conversion on ImageUri; a string that is not a valid
            // absolute address makes the Uri constructor throw.
            return new Uri((string)item);
        }
    
        #endregion
    }
}
