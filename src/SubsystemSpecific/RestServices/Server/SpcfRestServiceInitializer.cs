/*
 * Sets up and tears down the REST service side through a lazily created singleton. The constructor
 * runs on the first Instance read and reads the install and uninstall flags from the data access
 * configuration. StartApplication builds the process-wide component factory from the component
 * configuration file, and Install adds component installation on top of that. The mStarted flag
 * links the methods: Install only does work while it is false, so it must be called before
 * StartApplication for components to be installed, and StopApplication clears it so that a later
 * start rebuilds the factory. Uninstall runs only when its flag is set, and then it also stops the
 * application.
 */
using Intuit.Spc.Foundations.Primary.Config;
using Intuit.Spc.Foundations.Subsystem.DataAccess.ObjectServices;
using Intuit.Spc.Foundations.PrimarySpecific.Logging;
using Intuit.Spc.Foundations.Component.Factory;
using Intuit.Spc.Foundations.Portability.Io;
using Intuit.Spc.Foundations.Primary.Logging;
using Intuit.Spc.Foundations.ComponentSpecific.Factory;

namespace Intuit.Spc.Foundations.SubsystemSpecific.RestServices.Server
{
    /// <summary>
    /// This class initializes the Spcf Rest Service 
    /// Specific System.
    /// </summary>
    public sealed class SpcfRestServiceInitializer
    {
        private SpcfConfigurationManager                                mConfigurationManager;
        private bool                                                    mUninstallComponents;
        private SpcfLogger                                              mLogger;
        /// <summary>
        /// Install replaces this instance when it installs, and Uninstall acts on whichever
        /// instance is held, so without a prior install Uninstall uses the one created here.
        /// </summary>
        private SpcfComponentRepository                                 mInstaller          = new SpcfComponentRepository ();
        private ISpcfComponentFactory                                   mComponentFactory;
        private bool                                                    mInstallComponents  = true;
        /// <summary>
        /// Set by StartApplication and cleared only by StopApplication; it keeps both Install and
        /// StartApplication from running twice.
        /// </summary>
        private bool                                                    mStarted            = false;
        private static SpcfRestServiceInitializer                       sInitializer        = null;
        private const string                                            CMetaCfgFile        = "conf/spcf-meta-conf.xml";
        private const string                                            CComponentCfgFile   = "conf/component-factory-conf.xml";

        #region Constructor

        private SpcfRestServiceInitializer ()
        {
            mConfigurationManager       = SpcfConfigurationManager.Instance;
            // The log manager is given the configuration before the first logger is requested on
            // the next line.
            SpcfLogManagerImpl.SetConfiguration (mConfigurationManager);
            mLogger = SpcfLogManager.GetLogger (typeof(SpcfRestServiceInitializer));
            mLogger.Info ("Configuration Manager: " + mConfigurationManager);
            mLogger.Info ("Logger: "                + mLogger);

            ISpcfImmutableConfiguration _aConfig;

            _aConfig            = mConfigurationManager.GetConfiguration ("SpcfDataAccessComponent-1");
            // Both flags are read from configuration here, so the field default of true for
            // mInstallComponents is always overwritten.
            mInstallComponents  = _aConfig.GetBoolean ("dataAccess.installComponents");
            mUninstallComponents = _aConfig.GetBoolean ("dataAccess.uninstallComponents");
            mLogger.Info ("Install components  : " + mInstallComponents.ToString ());
            mLogger.Info ("Uninstall components: " + mUninstallComponents.ToString ());
        }

        #endregion

        #region Public Interface

        /// <summary>
        /// Install the SPC Application
        /// </summary>
        public void Install ()
        {
            if (!mStarted)
            {
                // Starting first puts the component factory in place before the repository
                // installs; after this mStarted is true, so a second Install does nothing.
                StartApplication ();

                if (mInstallComponents)
                {
                    mLogger.Debug ("Installing components.");
                    mInstaller          = new SpcfComponentRepository ();
                    mInstaller.Install ();
                }
            }
        }

        /// <summary>
        /// Start the SPC Application
        /// </summary>
        public void StartApplication ()
        {
            if (!mStarted)
            {
                // The shared factory is cleared before the new one is built from the configuration
                // file and made the shared instance.
                SpcfComponentFactory.Reset ();
                mLogger.Debug ("Initializing Component Factory using configuration file: " + CComponentCfgFile);
                SpcfFile _configFile    = SpcfFile.CreateInstance (CComponentCfgFile);
                mComponentFactory       = new SpcfComponentFactoryImpl (_configFile);
                SpcfComponentFactory.Instance = mComponentFactory;
                mLogger.Debug ("Initialized Component Factory");

                mStarted                = true;
            }
        }


        /// <summary>
        /// Uninstall the SPC Application
        /// </summary>
        public void Uninstall ()
        {
            // With the flag off, nothing is uninstalled and the application stays started.
            if (mUninstallComponents)
            {
                mLogger.Debug ("Uninstalling components.");
                mInstaller.Uninstall ();
                StopApplication ();
            }
        }

        /// <summary>
        /// Stop the SPC Application
        /// </summary>
        public void StopApplication ()
        {
            // Runs without checking mStarted; clearing it lets StartApplication or Install rebuild
            // the factory later.
            SpcfComponentFactory.Reset ();
            mStarted            = false;
        }
        
        #endregion

        #region Property

        /// <summary>
        /// Return the singleton.
        /// </summary>
        public static SpcfRestServiceInitializer Instance
        {
            // The static getter is synchronized, so two threads can't both see null and build two
            // initializers.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                if (sInitializer == null)
                {
                    sInitializer    = new SpcfRestServiceInitializer ();
                }
                return (sInitializer);
            }
        }

        /// <summary>
        /// Returns the configured logger.
        /// </summary>
        public SpcfLogger Logger
        {
            get
            {
                return (mLogger);
            }
        }

        #endregion
    }
}
