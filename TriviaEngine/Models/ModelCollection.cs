using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using TriviaEngine.Abstract;

namespace TriviaEngine.Models
{
    internal static class ModelCollection
    {
        /// <summary>
        /// Every add, remove or move raises changed, and models added later pass their own changes
        /// on through it, as those read from the source already do. Clear does not unhook the
        /// models it drops.
        /// </summary>
        internal static ObservableCollection<T> Observe<T>(IEnumerable<T> models, EventHandler<bool> changed) where T : ModelBase
        {
            ObservableCollection<T> collection = new ObservableCollection<T>(models);
            collection.CollectionChanged += (S, E) =>
            {
                foreach (T model in E.OldItems?.Cast<T>() ?? Enumerable.Empty<T>())
                    model.Changed -= changed;
                foreach (T model in E.NewItems?.Cast<T>() ?? Enumerable.Empty<T>())
                    model.Changed += changed;
                changed(S, true);
            };
            return collection;
        }
    }
}
