/*
 * Binds keyboard input for the grid to command types. The key hash provider passes key data
 * through unchanged, so each key combination hashes to its own raw value. The handler builds a
 * command by reflection from the command type's constructor that takes the grid, and it accepts
 * only AgDataGridCommand types as handler ids.
 */
using System;
using System.Reflection;
using DevExpress.Utils.Commands;
using DevExpress.Utils.KeyboardHandler;
namespace DevExpress.AgDataGrid {
    public class AgDataGridKeyHashProvider : IKeyHashProvider {
        public AgDataGridKeyHashProvider() { }
        #region IKeyHashProvider
        /// <summary>
        /// Identity hash: the key data itself is the hash, so two keys collide only when their key
        /// data are equal.
        /// </summary>
        public long CreateHash(long keyData) {
            long result = keyData;
            return result;
        }
        #endregion
    }
    public class NormalKeyboardHandler : CommandBasedKeyboardHandler<Type> {
        AgDataGrid Control { get; set; }
        public NormalKeyboardHandler(AgDataGrid control)
            : base() {
            Control = control;
        }
        public override Command CreateHandlerCommand(Type handlerType) {
            // Looks up a public constructor that takes exactly one AgDataGrid. A command type
            // without one yields null rather than an exception, so the caller gets no command.
            ConstructorInfo info = handlerType.GetConstructor(new Type[] { typeof(AgDataGrid) });
            if(info != null)
                return (Command)info.Invoke(new object[] { Control });
            return null;
        }
        protected override IKeyHashProvider CreateKeyHashProviderFromContext(){
            return new AgDataGridKeyHashProvider();
        }
        protected override void ValidateHandlerId(Type handlerType) {
            // Rejects any type that is neither AgDataGridCommand nor derived from it. The
            // exception's message is the literal text handlerType.
            if(!typeof(Commands.AgDataGridCommand).IsAssignableFrom(handlerType))
                throw new ArgumentException("handlerType");
        }
    }
}
