namespace DradeVo.App.Models
{
    /// <summary>What the member app reports about the device it runs on (HomeModel).</summary>
    public class UpdateIsAppMovilVMResidente
    {
        public long IdPersona { get; set; }
        public bool Activo { get; set; }
        public bool AreLabelNotificationsFalse { get; set; }
        public string TipoApp { get; set; }
        public string Version { get; set; }
        public string MobileEqipmentName { get; set; }
        public bool HasBT { get; set; }
    }
}
