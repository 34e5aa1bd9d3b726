namespace Talritix
{
public static class CREATOR
{
    public static Talritix GetTalritix()
    {
        return TalritixImp.GetInstance();
    }
}
}
