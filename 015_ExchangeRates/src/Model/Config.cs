using SBO;

namespace ExchangeRates.Model
{
    /// <summary>
    /// The exchange rate configuration: the source, how rates are rounded and raised by fees,
    /// which days are set, the deviation warning and the server schedule's id.
    /// </summary>
    [B1Table("@BOY_EXCHANGE_CONFIG")]
    public class Config : IB1Object
    {
        [B1Field("Code")]
        public string Code { get; set; }
        [B1Field("Name")]
        public string Name { get; set; }
        [B1Field("U_BOY_SRC")]
        public int RateProvider { get; set; }
        [B1Field("U_BOY_RND")]
        public int Rounding { get; set; }
        [B1Field("U_BOY_INT")]
        public string Interval { get; set; }
        [B1Field("U_BOY_FM")]
        public int FillMissingDays { get; set; }
        [B1Field("U_BOY_DWP")]
        public int DeviationPercentage { get; set; }
        [B1Field("U_BOY_SIF")]
        public int SetInFuture { get; set; }
        [B1Field("U_BOY_PFEE")]
        public double PercentageFee { get; set; }
        [B1Field("U_BOY_DFEE")]
        public double DirectFee { get; set; }
        [B1Field("U_BOY_CONFID")]
        public string ConfigurationId { get; set; }
        [B1Field("U_BOY_USER")]
        public string UserName { get; set; }
        [B1Field("U_BOY_DNSRWULI")]
        public bool DoNotSetRatesWhenUserLogIn { get; set; }
        [B1Field("U_BOY_SUA")]
        public bool ServerUpdateAlways { get; set; }
    }
}
