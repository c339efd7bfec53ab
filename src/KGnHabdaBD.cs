/*
 * Exposes KGnHabda to COM under a fixed ProgId and class Guid with an AutoDual class interface,
 * and manages the lifetime of its WCF channel. Set_Appserver builds the channel, InicializaServer
 * rebuilds it and repeats the stored login, and Dispose releases it.
 */
namespace KGnHabdaBD
{
    using System;
    using System.Runtime.InteropServices;
    using KactusDiscovery;
    

    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("29FE7C3F-CCDB-4323-A4E7-054676679114")]
    [ProgId("KGnHabdaBD.KGnHabda")]
    [ComVisible(true)]
    public partial class KGnHabda : IKGnHabda
    {
        public KGnHabda()
        {
        }

        /// <summary>
        /// Used by the reconnect paths; it needs Set_Appserver's settings and a prior ProgramLogin
        /// input, and treats a login result of 1 as failure, raised with the service's error text.
        /// </summary>
        private void InicializaServer()
        {
            this.Set_Appserver(this.g_valueA, this.g_valueB);
            if (this.ProgramLogin(this.g_data_in, out this.g_data_out, out this.g_Txterror) == 1)
            {
                throw new COMException(this.g_Txterror);
            }
        }

        public void Set_Appserver(string valueA, string valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;
            // A channel from an earlier call is lost or replaced: it is aborted so its session and
            // connection are released.
            if (this.com != null)
            {
                ((System.ServiceModel.IClientChannel)this.com).Abort();
            }
            var client = new ServiceWrapper<ServiceReference.IAppServerService>(valueA, valueB);
            this.com = client.Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// A faulted channel is aborted because Close on a faulted WCF channel throws; a healthy
        /// one is closed so its session ends normally.
        /// </summary>
        public void Dispose()
        {
            if (this.com != null)
            {
                if (((System.ServiceModel.IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
                {
                    ((System.ServiceModel.IClientChannel)com).Abort();
                }
                else
                {
                    ((System.ServiceModel.IClientChannel)com).Close();
                }
            }
        }
    }
}
