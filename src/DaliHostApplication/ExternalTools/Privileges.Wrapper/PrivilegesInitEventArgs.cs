/*
 * Event data carrying one read-only boolean init result, fixed at construction.
 */
using System;

namespace PrivilegesWrapper
{
    internal class PrivilegesInitEventArgs : EventArgs
    {
        internal PrivilegesInitEventArgs(bool result)
        {
            this.InitResult = result;
        }

        internal bool InitResult { get; }
    }
}
