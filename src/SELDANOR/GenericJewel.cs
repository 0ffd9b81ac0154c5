/*
 * Wraps a parsed JSON dictionary of jewel data, reading the leftover and paid jewel counts from it
 * by key each time a property is read.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SELDANOR
{
    public class GenericJewel : JSONSupport
    {
        public GenericJewel(Dictionary<string, object> hash)
        {
            this.hash = hash;
        }

        public int leftOverJewel
        {
            get { return getInt("leftOverJewel"); }

        }

        public int paidJewel
        {
            get { return getInt("paidJewel"); }
        }


        /// <summary>
        /// The log text lists leftOverJewel alone; paidJewel is not written out.
        /// </summary>
        public override string ToString()
        {
            string strLog = "jewel {\n";
            strLog += "  leftOverJewel:" + leftOverJewel + "\n";

            strLog += "}\n";
            return strLog;
        }
    }
}
