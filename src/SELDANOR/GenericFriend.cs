/*
 * Wraps a parsed JSON dictionary and exposes its friend request and accept counts as integers,
 * read by key through the inherited getInt on each access.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SELDANOR
{
    public class GenericFriend : JSONSupport
    {
        public GenericFriend(Dictionary<string, object> hash)
        {
            // The dictionary is kept by reference, so later changes to it show up in the
            // properties.
            this.hash = hash;
        }
        public int requestCnt
        {
            get { return getInt("requestCnt"); }
        }

        public int acceptCnt
        {
            get { return getInt("acceptCnt"); }
        }
        public override string ToString()
        {
            string strLog = "friend {\n";
            strLog += "  requestCnt:" + requestCnt + "\n";
            strLog += "  acceptCnt:" + acceptCnt + "\n";

            strLog += "}\n";
            return strLog;
        }
    }
}
