using System;

namespace Net.Tortevik.Destination.Core {
    /// <summary>
    /// Сообщение о проверке на совместимость.
    /// </summary>
    public class DefaultConsistencyMessage : IConsistencyMessage {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="code">Код сообщения.</param>
        /// <param name="type">Тип сообщения.</param>
        /// <param name="text">Текст сообщения.</param>
        /// <param name="priority">Приоритет сообщения.</param>
        public DefaultConsistencyMessage(string code, ConsistencyType type, string text, int priority) {

            // Values are stored as given; nothing is checked for null or range.
            Code = code;
            Type = type;
            Text = text;
            Priority = priority;
        }

        #region IConsistencyMessage Members

        /// <summary>
        /// Приоритет сообщения.
        /// </summary>
        public int Priority {
            get;
            private set;
        }

        /// <summary>
        /// Уникальный код.
        /// </summary>
        public string Code {
            get;
            private set;
        }

        /// <summary>
        /// Тип: внутренняя ошибка, пользовательская ошибка, пользовательско сообщение.
        /// </summary>
        public ConsistencyType Type {
            get;
            private set;
        }

        /// <summary>
        /// Текст сообщения.
        /// </summary>
        public string Text {
            // Text is the only property with a public setter, so it can be rewritten after
            // construction while Code, Type and Priority stay fixed.
            get;
            set;
        }
        #endregion
    }
}
