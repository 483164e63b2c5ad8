namespace AS
{
    // 0 is None: the colour index is (int)type - 1.
    public enum PackageItemType
    {
        None,
        Naver,
        Special,
    }
}
