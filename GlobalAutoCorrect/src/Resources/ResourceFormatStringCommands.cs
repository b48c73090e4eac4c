using MVVM;

namespace GlobalAutoCorrect.Resources
{
    /// <summary>
    /// The program's texts, each named by its key in the string resources (Text.xaml, RwAutoCorrectText.xaml).
    /// </summary>
    public static class ResourceFormatStringCommands
    {
        public static FormatStringCommand CompanyName()
        {
            return new FormatStringCommand(nameof(CompanyName));
        }

        public static FormatStringCommand Restore()
        {
            return new FormatStringCommand(nameof(Restore));
        }

        public static FormatStringCommand Title()
        {
            return new FormatStringCommand(nameof(Title));
        }

        public static FormatStringCommand Nfr()
        {
            return new FormatStringCommand(nameof(Nfr));
        }

        public static FormatStringCommand SiteLicence()
        {
            return new FormatStringCommand(nameof(SiteLicence));
        }

        public static FormatStringCommand UpdateErrorTitle()
        {
            return new FormatStringCommand(nameof(UpdateErrorTitle));
        }

        public static FormatStringCommand UpdateErrorRetrivingServerVersion()
        {
            return new FormatStringCommand(nameof(UpdateErrorRetrivingServerVersion));
        }

        public static FormatStringCommand UpdateErrorOk()
        {
            return new FormatStringCommand(nameof(UpdateErrorOk));
        }

        public static FormatStringCommand UpdateErrorDownloadingLatestVersion()
        {
            return new FormatStringCommand(nameof(UpdateErrorDownloadingLatestVersion));
        }

        public static FormatStringCommand UpdateErrorWhileRunningNewMsi()
        {
            return new FormatStringCommand(nameof(UpdateErrorWhileRunningNewMsi));
        }

        public static FormatStringCommand UpdateErrorCertificateVerification()
        {
            return new FormatStringCommand(nameof(UpdateErrorCertificateVerification));
        }

        public static FormatStringCommand UpdateCheckButtonPromptTitle()
        {
            return new FormatStringCommand(nameof(UpdateCheckButtonPromptTitle));
        }

        public static FormatStringCommand UpdateCheckButtonPromptMessage()
        {
            return new FormatStringCommand(nameof(UpdateCheckButtonPromptMessage));
        }

        public static FormatStringCommand UpdateCheckButtonPromptButton()
        {
            return new FormatStringCommand(nameof(UpdateCheckButtonPromptButton));
        }

        public static FormatStringCommand AutoUpdaterTitle()
        {
            return new FormatStringCommand(nameof(AutoUpdaterTitle));
        }

        public static FormatStringCommand AutoUpdaterBodyText()
        {
            return new FormatStringCommand(nameof(AutoUpdaterBodyText));
        }

        public static FormatStringCommand Yes()
        {
            return new FormatStringCommand(nameof(Yes));
        }

        public static FormatStringCommand No()
        {
            return new FormatStringCommand(nameof(No));
        }

        public static FormatStringCommand ClientActivationHeader()
        {
            return new FormatStringCommand(nameof(ClientActivationHeader));
        }

        public static FormatStringCommand ClientActivationEnterSerial()
        {
            return new FormatStringCommand(nameof(ClientActivationEnterSerial));
        }

        public static FormatStringCommand ClientActivationCloseButton()
        {
            return new FormatStringCommand(nameof(ClientActivationCloseButton));
        }

        public static FormatStringCommand InvalidSerialMessage(string serialNumber)
        {
            return new FormatStringCommand(nameof(InvalidSerialMessage), serialNumber);
        }
    }
}
