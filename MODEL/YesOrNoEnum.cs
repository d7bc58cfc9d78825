namespace MODEL
{
    /// <summary>
    /// 是否 0:否 1:是
    /// </summary>
    public enum YesOrNoEnum
    {
        No = 0,
        Yes = 1
    }
}
