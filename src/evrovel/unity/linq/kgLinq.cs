/*
 * Extension methods giving LINQ-style summing, casting and index search over IEnumerable. Each
 * kgSum starts at zero and adds values in enumeration order. The nullable overloads skip null
 * values and return 0, never null, for empty or all-null input. The selector overloads skip null
 * source items before calling the selector. kgCast is lazy, and kgIndexOf returns the first
 * matching position or -1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace evrovel.unity.linq{
    public static class kgLinq{
        //sum
        public static int kgSum(this IEnumerable<int> values){
            // Under the default unchecked context, overflow wraps rather than throws; for example,
            // int.MaxValue plus 1 gives int.MinValue.
            var total = 0;
            foreach (var x in values)
                total += x;
            return total;
        }
        
        public static int? kgSum(this IEnumerable<int?> values){
            // Starting from 0 rather than null keeps the result non-null. For example, {null, 2,
            // null} sums to 2.
            int? total = 0;
            foreach (var x in values){
                if (!x.HasValue)
                    continue;
                total += x;
            }
            return total;
        }
        
        public static float kgSum(this IEnumerable<float> values){
            // Values are added at float precision, so item order can change the last digits of the
            // result.
            float total = 0;
            foreach (var x in values)
                total += x;
            return total;
        }
        
        public static float? kgSum(this IEnumerable<float?> values){
            float? total = 0;
            foreach (var x in values){
                if (!x.HasValue)
                    continue;
                total += x;
            }
            return total;
        }
        
        public static double kgSum(this IEnumerable<double> values){
            double total = 0;
            foreach (var x in values)
                total += x;
            return total;
        }
        
        public static double? kgSum(this IEnumerable<double?> values){
            double? total = 0;
            foreach (var x in values){
                if (!x.HasValue)
                    continue;
                total += x;
            }
            return total;
        }
        
        public static decimal kgSum(this IEnumerable<decimal> values){
            // Decimal addition is always checked, so an overflowing total throws
            // OverflowException.
            decimal total = 0;
            foreach (var x in values)
                total += x;
            return total;
        }
        
        public static decimal? kgSum(this IEnumerable<decimal?> values){
            decimal? total = 0;
            foreach (var x in values){
                if (!x.HasValue)
                    continue;
                total += x;
            }
            return total;
        }
        
        public static int kgSum<T>(this IEnumerable<T> values, Func<T, int> selector){
            int total = 0;
            foreach (T val in values){
                // For a non-nullable value type T this comparison is always false, so every item
                // reaches the selector. Only null references and empty Nullable values are
                // skipped.
                if (val == null)
                    continue;
                total += selector(val);
            }
            return total;
        }
        
        public static int? kgSum<T>(this IEnumerable<T> values, Func<T, int?> selector){
            int? total = 0;
            foreach (T val in values){
                if (val == null)
                    continue;
                int? x = selector(val);
                // A null selector result is skipped, so it adds nothing instead of making the
                // total null.
                if (!x.HasValue)
                    continue;
                total += x;
            }
            return total;
        }
        
        public static float kgSum<T>(this IEnumerable<T> values, Func<T, float> selector){
            float total = 0;
            foreach (T val in values){
                if (val == null)
                    continue;
                total += selector(val);
            }
            return total;
        }
        
        public static float? kgSum<T>(this IEnumerable<T> values, Func<T, float?> selector){
            float? total = 0;
            foreach (T val in values){
                if (val == null)
                    continue;
                float? x = selector(val);
                if (!x.HasValue)
                    continue;
                total += x;
            }
            return total;
        }
        
        public static double kgSum<T>(this IEnumerable<T> values, Func<T, double> selector){
            double total = 0;
            foreach (T val in values){
                if (val == null)
                    continue;
                total += selector(val);
            }
            return total;
        }
        
        public static double? kgSum<T>(this IEnumerable<T> values, Func<T, double?> selector){
            double? total = 0;
            foreach (T val in values){
                if (val == null)
                    continue;
                double? x = selector(val);
                if (!x.HasValue)
                    continue;
                total += x;
            }
            return total;
        }
        
        public static decimal kgSum<T>(this IEnumerable<T> values, Func<T, decimal> selector){
            decimal total = 0;
            foreach (T val in values){
                if (val == null)
                    continue;
                total += selector(val);
            }
            return total;
        }
        
        public static decimal? kgSum<T>(this IEnumerable<T> values, Func<T, decimal?> selector){
            decimal? total = 0;
            foreach (T val in values){
                if (val == null)
                    continue;
                decimal? x = selector(val);
                if (!x.HasValue)
                    continue;
                total += x;
            }
            return total;
        }
        
        /// <summary>
        /// Nothing is cast until the result is enumerated, and a null self likewise fails only
        /// then. An item of the wrong type throws InvalidCastException when it is reached. A null
        /// item cast to a non-nullable value type throws NullReferenceException.
        /// </summary>
        [DebuggerHidden]
        public static IEnumerable<TRESULT> kgCast<TRESULT>(this IEnumerable self){
            foreach(var item in self){
                yield return (TRESULT)item;
            }
        }
        
        //indexof
        public static int kgIndexOf<T>(this IEnumerable<T> values, Func<T, bool> action)
        {
            // i counts the items already visited, so a match on the third item returns 2. The
            // search stops at the first match.
            int i = 0;
            foreach (T val in values)
            {
                if (action(val)) {
                    return i;
                }
                
                ++i;
            }
            
            return -1;
        }
    }
}
