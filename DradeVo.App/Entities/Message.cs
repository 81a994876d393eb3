namespace DradeVo.App.Models
{
    // Result of LoginModel.OpenNotification in App.xaml.cs; nothing is read from it.
    public class Message
    {
    }
}
