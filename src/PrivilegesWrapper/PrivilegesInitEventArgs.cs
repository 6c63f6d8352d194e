/*
 * Event data carrying the boolean result reported with a privileges-change notification.
 */
using System;

namespace PrivilegesWrapper
{
    internal class PrivilegesInitEventArgs : EventArgs
    {
        public PrivilegesInitEventArgs(bool result)
        {
            Result = result;
        }

        public bool Result { get; }
    }
}
