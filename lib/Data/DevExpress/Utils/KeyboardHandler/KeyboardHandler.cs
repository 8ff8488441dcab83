using System;
using System.Collections.Generic;
using DevExpress.Data;
using DevExpress.Utils.Commands;

namespace DevExpress.Utils.KeyboardHandler {
	/// <summary>
	/// Turns key data into the number that key handlers are registered under.
	/// </summary>
	public interface IKeyHashProvider {
		long CreateHash(long keyData);
	}
	/// <summary>
	/// Receives the keys of a control; a handled key is marked Handled.
	/// </summary>
	public abstract class KeyboardHandler {
		public object Context { get; set; }
		public virtual bool HandleKey(KeyEventArgs e) {
			return false;
		}
		public virtual bool HandleKeyUp(KeyEventArgs e) {
			return false;
		}
		public void OnKeyDown(KeyEventArgs e) {
			if(HandleKey(e))
				e.Handled = true;
		}
		public void OnKeyUp(KeyEventArgs e) {
			if(HandleKeyUp(e))
				e.Handled = true;
		}
	}
	/// <summary>
	/// Runs a command for each registered key and modifier pair. The handler id names the command;
	/// CreateHandlerCommand makes it on each press.
	/// </summary>
	public abstract class CommandBasedKeyboardHandler<T> : KeyboardHandler {
		readonly Dictionary<long, T> handlers = new Dictionary<long, T>();
		IKeyHashProvider keyHashProvider;
		public abstract Command CreateHandlerCommand(T handlerId);
		protected abstract IKeyHashProvider CreateKeyHashProviderFromContext();
		protected virtual void ValidateHandlerId(T handlerId) {
		}
		public void RegisterKeyHandler(IKeyHashProvider provider, Keys key, Keys modifier, T handlerId) {
			ValidateHandlerId(handlerId);
			handlers[provider.CreateHash((long)(key | modifier))] = handlerId;
		}
		public void UnregisterKeyHandler(IKeyHashProvider provider, Keys key, Keys modifier) {
			handlers.Remove(provider.CreateHash((long)(key | modifier)));
		}
		public bool IsKeyHandlerRegistered(Keys keyData) {
			T handlerId;
			return TryGetHandlerId(keyData, out handlerId);
		}
		bool TryGetHandlerId(Keys keyData, out T handlerId) {
			if(keyHashProvider == null)
				keyHashProvider = CreateKeyHashProviderFromContext();
			return handlers.TryGetValue(keyHashProvider.CreateHash((long)keyData), out handlerId);
		}
		public override bool HandleKey(KeyEventArgs e) {
			T handlerId;
			if(!TryGetHandlerId(e.KeyData, out handlerId)) return false;
			Command command = CreateHandlerCommand(handlerId);
			if(command == null) return false;
			command.Execute();
			return true;
		}
	}
}
