namespace selneRo
{
    /// <summary>
    /// Why a store item can't be bought, as the price labels show it; the texts are filled from the
    /// UI string table once the login has loaded it.
    /// </summary>
    public static class CanNotBuyReason
    {
        public static string Default = string.Empty;
        public static string HasOwned = string.Empty;
        public static string NeedBuyHero = string.Empty;
    }
}
