/*
 * Event data that pairs a DetailChangeTypeOld value with the changed entity, both fixed at
 * construction; EntityType calls GetType on the stored entity, so it throws when that entity is
 * null.
 */
using System;

namespace Pritetra.WelneDor
{
    public class DetailChangedEventArgs : EventArgs
    {
        DetailChangeTypeOld _ChangeType;
        object _Entity;

        public DetailChangedEventArgs(DetailChangeTypeOld type, object entity)
        {
            _ChangeType = type;
            _Entity = entity;

        }

        public DetailChangeTypeOld ChangeType { get { return _ChangeType; } }

        public object Entity { get { return _Entity; } }

        public Type EntityType { get { return Entity.GetType(); } }

    }
}
