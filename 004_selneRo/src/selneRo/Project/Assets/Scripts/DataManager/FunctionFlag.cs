namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// Bit positions in UserData.FunctionFlag of the features the server switches on.
    /// </summary>
    public enum FunctionFlag
    {
        giftCode = 1,
    }
}
