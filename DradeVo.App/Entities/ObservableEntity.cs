using System.ComponentModel;

namespace DradeVo.App.Entities
{
    // Base of the entities whose values a view shows and the code changes after display.
    public abstract class ObservableEntity : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
