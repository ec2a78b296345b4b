using System.Collections.Generic;
using System.ComponentModel;

namespace Ralrolio.Core.Application.Dto.Base
{
    public abstract class BaseDtoWithTypeId<TId> : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public TId Id { get; set; }

        /// <summary>
        /// True while the object has not been stored, so it has no id yet.
        /// </summary>
        public bool IsNew => EqualityComparer<TId>.Default.Equals(Id, default(TId));

        public void NotifyOfPropertyChange(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
