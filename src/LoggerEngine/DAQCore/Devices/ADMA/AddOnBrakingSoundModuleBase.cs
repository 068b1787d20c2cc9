/*
 * Defines the members every add-on-braking sound module provides and connects one ADMA device's
 * braking events to Play. SetADMASoundFocus moves the event subscription from the previous device
 * to the new one, and the focused device's ID is exposed as a serialized property, 0 when no
 * device is set. AddOnBrakingSoundModuleDummy implements every member as a no-op.
 */
namespace LoggerEngine.DAQCore.Devices.ADMA
{
    using SelreBex.Logging;
    using SelreBex.SoftwareConfiguration;
    using System;

#pragma warning disable CA1303 // Literale nicht als lokalisierte Parameter übergeben

    public abstract class AddOnBrakingSoundModuleBase
    {
        #region Properties, Indexers
        public AdmaDevice ADMA { get; protected set; }
        #endregion Properties, Indexers

        #region Interface.Serializiation
        // ADMA ID
        [GenericProperty("ADMA ID", SelreBex.SoftwareConfiguration.GenericDataType.INT)]
        internal int ADMAID { get => ADMA != null ? ADMA.ID : 0; }

        protected AddOnBrakingSoundModuleBase()
        {
        }
        #endregion Interface.Serializiation

        #region Public
        /// <summary>
        /// Unsubscribes from the current device before subscribing to the new one, so repeated
        /// calls do not leave the module subscribed to an earlier device; passing null only
        /// detaches.
        /// </summary>
        internal void SetADMASoundFocus(AdmaDevice adma)
        {
            if (ADMA != null)
            {
                ADMA.AddOnBraking.BrakingEventOccureed -= AddOnBraking_BrakingEventOccureed;
            }
            ADMA = adma;
            if (adma != null)
            {
                ADMA.AddOnBraking.BrakingEventOccureed += AddOnBraking_BrakingEventOccureed;
            }
        }
        #endregion Public

        #region Private
        /// <summary>
        /// Runs on the thread-pool task that raised the event and plays without forcing, so the
        /// module's enabled switches still apply.
        /// </summary>
        private void AddOnBraking_BrakingEventOccureed(object sender, BrakingEventArgs e)
        {
            Play(e.BrakeEvent);
        }
        #endregion Private

        #region abstract
        #region Properties, Indexers
        public abstract bool SoundEnabled { get; set; }
        public abstract SoundSetting ArmedSound { get; protected set; }
        public abstract SoundSetting ArmedAbortSound { get; protected set; }
        public abstract SoundSetting BrakingSuccessSound { get; protected set; }
        public abstract SoundSetting BrakingFailedSound { get; protected set; }
        public abstract SoundSetting VelThreshold1Sound { get; protected set; }
        public abstract SoundSetting VelThreshold2Sound { get; protected set; }
        #endregion Properties, Indexers

        #region Interface.Serializiation
        public abstract void SetObjectProperties(SelreBex.SoftwareConfiguration.Items.ObjectProperty parentProperty, System.Version version);
        #endregion Interface.Serializiation

        #region Public
        public abstract void Play(BrakeEvent brakeEvent, bool forcePlay = false);
        #endregion Public

        #endregion abstract
    }

    /// <summary>
    /// Auto-properties keep their defaults of false and null, and Play and SetObjectProperties do
    /// nothing.
    /// </summary>
    internal class AddOnBrakingSoundModuleDummy : AddOnBrakingSoundModuleBase
    {
        #region Properties, Indexers

        public override bool SoundEnabled { get; set; }
        public override SoundSetting ArmedSound { get; protected set; }
        public override SoundSetting ArmedAbortSound { get; protected set; }
        public override SoundSetting BrakingSuccessSound { get; protected set; }
        public override SoundSetting BrakingFailedSound { get; protected set; }
        public override SoundSetting VelThreshold1Sound { get; protected set; }
        public override SoundSetting VelThreshold2Sound { get; protected set; }
        #endregion Properties, Indexers

        #region Interface.Serializiation
        public override void SetObjectProperties(SelreBex.SoftwareConfiguration.Items.ObjectProperty parentProperty, Version version)
        {
        }
        #endregion Interface.Serializiation

        #region Public
        public override void Play(BrakeEvent brakeEvent, bool forcePlay = false)
        {
        }
        #endregion Public
    }
}
#pragma warning restore CA1303 // Literale nicht als lokalisierte Parameter übergeben
