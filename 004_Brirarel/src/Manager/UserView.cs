using System;
using System.Collections.Generic;
using System.Linq;
using Core.Helpers.Helpers;
using Core.Helpers.Profiles;

namespace Manager
{
	/// <summary>
    /// Вид. Содержит в себе информацию о камерах
    /// </summary>
    [Serializable]
    public class UserView: IView
    {
        public Guid ViewId => Id;

        public string ViewName => Name;
        
        public Dictionary<int, Guid> Cameras => Dict;
        
        bool IView.IsServerView
        {
            get => IsServerView;
            set => IsServerView = value;
        }
        
        /// <summary>
        /// Id Вида
        /// </summary>
        public Guid Id;
        /// <summary>
        /// Имя вида
        /// </summary>
        public string Name;
        /// <summary>
        /// Тип Вида
        /// </summary>
        public Greed GreedView;
        /// <summary>
        /// Информация с какого из демострационного сервера был вид
        /// </summary>
        public int IsDemo;
        /// <summary>
        /// Позиция вида на сервере
        /// </summary>
        public int Position = -1;
        /// <summary>
        /// Отображается ли на сервере <see cref="ApplicationManager.View"/> - текущее состояние экрана
        /// </summary>
        [System.Runtime.Serialization.OptionalField] public bool IsServerView;

        public Guid GetCameraId(int position)
        {
            // A missing cell returns a fresh random Guid, which matches no camera, instead of
            // Guid.Empty.
            return !Dict.ContainsKey(position) ? Guid.NewGuid() : Dict[position];
        }
        /// <summary>
        /// Камеры в ячейках, которые есть в сетке <see cref="GreedView"/>
        /// Key - id ячейки в сетке
        /// Value - id камеры
        /// </summary>
        public Dictionary<int, Guid> Dict = new Dictionary<int, Guid>();

	    /// <summary>
	    /// Position, IsDemo and IsServerView are not compared. Dict is compared in enumeration
	    /// order, so equal contents inserted in a different order can compare unequal. GetHashCode
	    /// is not overridden.
	    /// </summary>
	    public override bool Equals(object obj)
	    {
			var view = obj as UserView;
		    if (view == null)
			    return false;
		    return Id == view.Id
		           && GreedView == view.GreedView
		           && Name == view.Name
		           && Dict.SequenceEqual(view.Cameras);
	    }
	    
	    public bool IsEqualsProfile(Core.Helpers.Profiles.Profile profile)
	    {
			if (profile == null)
				return false;
		    if (Id == profile.Id)
		    {
			    // Grid types are compared by enum name because Profile uses a different grid type
			    // that is converted to Greed.
			    if (GreedView.ToString() == profile.GridType.ConvertToGreed().ToString() && Name == profile.Name)
					return Dict.SequenceEqual(profile.Cameras);
		    }
		    return false;
	    }
	}
}
