/*
 * Decides whether a user holds a permission by substring search in the user's permission string:
 * containing "System_Admin" grants everything, otherwise PowerName must appear anywhere in it. One
 * overload takes the user record, the other the raw string; a null user or string always denies.
 */
using System;
using CMS.Database.Structure;

namespace CMS.Business.comm
{
    public class Power
    {
        public static bool IsHavePower(st_xn_User st_xn_User, string PowerName)
        {
            bool isHavePower = false;

            if (st_xn_User != null)
            {
                if (st_xn_User.Power.IndexOf("System_Admin") > -1)//user is Admin
                {
                    isHavePower = true;
                }
                else if (st_xn_User.Power.IndexOf(PowerName) > -1)//have the power
                {
                    isHavePower = true;
                }
            }

            return isHavePower;
        }

        /// <summary>
        /// Same test on a raw permission string; an empty PowerName matches any non-null string
        /// because IndexOf("") returns 0.
        /// </summary>
        public static bool IsHavePower(string UserPower, string PowerName)
        {
            bool isHavePower = false;

            if (UserPower != null)
            {
                if (UserPower.IndexOf("System_Admin") > -1)//user is Admin
                {
                    isHavePower = true;
                }
                else if (UserPower.IndexOf(PowerName) > -1)//have the power
                {
                    isHavePower = true;
                }
            }

            return isHavePower;
        }
    }
}
