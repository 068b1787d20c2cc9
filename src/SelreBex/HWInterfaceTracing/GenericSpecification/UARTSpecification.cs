namespace SelreBex.HWInterfaceTracing.GenericSpecification
{
    /// <summary>
    /// Serial port description. EqualsName matches on Name alone, ignoring baud rate and other
    /// settings.
    /// </summary>
    public class UARTSpecification : InterfaceSpecification
    {
        /// <summary>
        /// Gets/Sets the baudrate
        /// </summary>
        public UARTBaudrates BaudRate { get; set; }
        /// <summary>
        /// Gets/Sets the amount of databits
        /// </summary>
        public int DataBits { get; set; }
        /// <summary>
        /// Gets/Sets the handshake setting
        /// </summary>
        public int Handshake { get; set; }

        public UARTSpecification()
        {
            InterfaceType = InterfaceType.UART;
        }
        /// <summary>
        /// Compares Serial Port and this specification Name
        /// </summary>
        /// <param name="specificationToCompare">UART Specifictaion to compare this to</param>
        /// <returns>True if name is equal to specification name</returns>
        public bool EqualsName(UARTSpecification specificationToCompare)
        {
            // String == is ordinal and case-sensitive, so "COM1" and "com1" differ.
            if (Name == specificationToCompare.Name)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Every property is a value or string copy; InterfaceType is set by the constructor.
        /// </summary>
        public override InterfaceSpecification DeepClone()
            => new UARTSpecification() { Name = Name, Available = Available, Description = Description, BaudRate = BaudRate, DataBits = DataBits, Handshake = Handshake };
    }
}
