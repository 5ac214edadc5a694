/*
 * Looks up a drawing by SPID in an array and demands exactly one match, throwing a plain Exception
 * whose message tells no match apart from several.
 */
using System;
using System.Linq;
using RALROVO.PIDLinker.PIDAndXMLCore.Data.Elements;

namespace RALROVO.PIDLinker.PIDAndXMLCore.Data
{
    /// <summary>
    /// Расширения для XML
    /// </summary>
    public static class XmlDataExtensions
    {
        private const string NoResultExceptionMessage = "Did't find any element";
        private const string MoreThenOneExceptionMessage = "Finded more then one element";

        /// <summary>
        /// Получить чертеж по SPID
        /// </summary>
        public static Drawing GetDrawingBySPID(this Drawing[] drawings, string spid)
        {
            // The SPID comparison is exact and case-sensitive; a null array makes Where throw
            // ArgumentNullException.
            var drw = drawings.Where(x => x.SPID == spid).ToArray();
            if (drw.Length == 1)
                return drw.First();

            if (drw.Any() == false)
                throw new Exception(NoResultExceptionMessage);

            throw new Exception(MoreThenOneExceptionMessage);
        }
    }
}
