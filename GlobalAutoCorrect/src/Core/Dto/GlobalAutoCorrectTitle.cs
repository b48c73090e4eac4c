namespace GlobalAutoCorrect.Core.Dto
{
    public class GlobalAutoCorrectTitle
    {
        public GlobalAutoCorrectTitle(string title)
            : this(title, string.Empty)
        {
        }

        public GlobalAutoCorrectTitle(string title, string licenceType)
        {
            Title = title;
            LicenceType = licenceType;
        }

        public string Title { get; }

        public string LicenceType { get; }
    }
}
