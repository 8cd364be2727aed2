/*
 * Event data type carrying no values beyond EventArgs itself.
 */
using System;

namespace DradeZa.Windows
{
    public class CredentialsEventArgs : EventArgs
    {
        public CredentialsEventArgs()
        {
        }
    }
}
