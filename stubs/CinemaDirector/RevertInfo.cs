// Stands in for Cinema Director: RevertInfo, a member's value kept so it can be put back after a cutscene.
namespace CinemaDirector
{
    public class RevertInfo
    {
        public RevertInfo(object instance, string memberName, object value)
        {
            Instance = instance;
            MemberName = memberName;
            Value = value;
        }

        public object Instance { get; private set; }
        public string MemberName { get; private set; }
        public object Value { get; private set; }
    }
}
