/*
 * Hosts the testing machine factory as a service on a named pipe and ends the process once the
 * factory reports a shutdown request. If the host cannot be opened, the process exits with code 1.
 * Otherwise a background loop polls the factory's ShutdownRequested flag every 500 ms, and the
 * form itself only carries a label.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace EvraRen.Domain.Testers
{
    public class TestingMachineForm : Form
    {
        private readonly TestingMachineFactory _testingMachineFactory;
        private readonly ServiceHost _testingMachineFactoryServiceHost;

        public TestingMachineForm()
        {
            InitializeComponent();

            // When the process name is DEVENV, the constructor returns early. The factory and host
            // stay null and no termination loop starts.
            if (Process.GetCurrentProcess().ProcessName.ToUpper().Equals("DEVENV"))
            {
                // Running in Visual Studio does not need the factory service to be created
                // This process is part of unit testing process
                return;
            }

            _testingMachineFactory = new TestingMachineFactory();
            var testingMachineFactoryServiceAddress = new Uri(ServiceAddresses.TestingMachineFactoryServiceAddress);
            var namedPipeBinding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);
            // The host is given this one factory object, so it answers every call and is the same
            // object the termination loop polls.
            _testingMachineFactoryServiceHost = new ServiceHost(_testingMachineFactory, testingMachineFactoryServiceAddress);

            try
            {
                _testingMachineFactoryServiceHost.AddServiceEndpoint(typeof(ITestingMachineFactory),
                    namedPipeBinding, testingMachineFactoryServiceAddress);
                _testingMachineFactoryServiceHost.Open();
            }
            catch (Exception ex)
            {
                _testingMachineFactoryServiceHost.Abort();
                Console.Error.WriteLine("Failed to create the testing machine factory service host! {0}", ex);
                Environment.Exit(1); // this process should always have the service host to create the specific sub processes
            }

            // The loop runs on a thread-pool task so that the constructor returns and
            // Application.Run can start.
            Task.Run(() => TerminationLoop());
            Console.WriteLine("init");
        }

        private void TerminationLoop()
        {
            bool shutdownRequested = false;
            while (true)
            {
                Thread.Sleep(500);

                if (shutdownRequested)
                {
                    _testingMachineFactoryServiceHost.Close();
                    Environment.Exit(0);
                }

                // The flag is read at the end of one pass and acted on at the start of the next. A
                // request is therefore handled after one further 500 ms sleep, and the host is
                // closed before the process exits with code 0.
                shutdownRequested = _testingMachineFactory.ShutdownRequested;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            label1 = new Label();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(65, 125);
            label1.Name = "label1";
            label1.Size = new Size(155, 13);
            label1.TabIndex = 1;
            label1.Text = "JOHN SAMPLE WAS HERE!";
            // 
            // TestersForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(284, 262);
            Controls.Add(label1);
            Name = "TestersForm";
            Text = "TestersForm";
            ResumeLayout(false);
            PerformLayout();

        }
        private System.ComponentModel.IContainer components;
        private Label label1;
    }
}
