namespace Ufida.T.SM.AccountInfo.DTO
{
    /// <summary>
    /// One account option.
    /// </summary>
    public class AccountInfoDTO
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
