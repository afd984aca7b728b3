/*
 * Finds a Windows service by exact name, then sends it custom commands and waits for status
 * changes through one ServiceController bound to the local machine.
 */
using System;
using System.ServiceProcess;

namespace ECO_Meter
{
    /// <summary>
    /// Custom commands that ServiceClient.Execute sends to the service.
    /// </summary>
    public enum ServiceCommand
    {
    }

    public class ServiceClient
    {
        private ServiceController _SvcCtrller;

        public ServiceClient( string name )
        {
            ServiceController[] all_service = ServiceController.GetServices();
            bool serviceExist = false;

            foreach ( ServiceController svc in all_service )
            {
                // The comparison is ordinal and case-sensitive, so a name that differs only in
                // case counts as missing and the constructor throws.
                if ( svc.ServiceName == name )
                {
                    _SvcCtrller = new ServiceController( name, Environment.MachineName );
                    serviceExist = true;
                    break;
                }
            }

            if ( !serviceExist )
            {
                throw new NullReferenceException();
            }
        }

        #region Method

        public bool Execute( ServiceCommand command )
        {
            string strCommand = Enum.GetName( typeof( ServiceCommand ), command );
            // The name lookup and parse run outside the try, so an error there propagates instead
            // of returning false.
            int intCommand = (int)Enum.Parse( typeof( ServiceCommand ), strCommand );
            try
            {
                // Returns false when the service could not take the command.
                _SvcCtrller.ExecuteCommand( intCommand );
                return true;
            }
            catch ( Exception ) { return false; }
        }

        public void WaitForStatus( ServiceControllerStatus desiredStatus )
        {
            // Blocks with no time limit until the service reaches the status; the overload below
            // instead throws System.ServiceProcess.TimeoutException when the timeout passes.
            _SvcCtrller.WaitForStatus( desiredStatus );
        }

        public void WaitForStatus( ServiceControllerStatus desiredStatus, TimeSpan timeout )
        {
            _SvcCtrller.WaitForStatus( desiredStatus, timeout );
        }
        #endregion
    }
}
