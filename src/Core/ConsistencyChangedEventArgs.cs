using System;

namespace Net.Tortevik.Destination.Core
{
    /// <summary>
    /// Аргументы события проверки состояния направления резервного копирования.
    /// </summary>
    public class ConsistencyChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Инициализация класса.
        /// </summary>
        /// <param name="addedMessage">Сообщение об ошибке.</param>
        /// <param name="removedMessage">Сообщение, которое устарело и требует удаления.</param>
        public ConsistencyChangedEventArgs(IConsistencyMessage addedMessage, IConsistencyMessage removedMessage)
        {
            // Both messages are stored as given, with no null check. A single event can report one
            // message added and another removed at the same time.
            AddedMessage = addedMessage;
            RemovedMessage = removedMessage;
        }

        /// <summary>
        /// Возвращает сообщение об ошибке.
        /// </summary>
        public IConsistencyMessage AddedMessage { get; private set; }

        /// <summary>
        /// Возвращает сообщение, которое устарело и требует удаления.
        /// </summary>
        public IConsistencyMessage RemovedMessage { get; private set; }
    }
}
