/*
 * Creates objects from a class name. It first resolves the name as a runtime type, then scans a
 * table supplied by a subclass, and returns null when neither matches.
 */
using System;

public abstract class ClassFactory {
	protected ClassFactory() {}
	protected abstract object[] getTable();
	
	public object CreateInstanceByName(string _className) {
		Type className = Type.GetType(_className);
		if (className != null) {
			return Activator.CreateInstance(className);
		}
		object[] table = getTable();
		// The table alternates a Type at each even index with its name at the next odd index, so a
		// trailing odd element is never read.
		for (int index = 0; index < table.Length / 2; index++) {
			if (_className.Equals(BlockHelper.CharsToString((char[])table[index * 2 + 1]))) {
				try {
					return Activator.CreateInstance((Type)table[index * 2]);
				} catch (Exception e) {
					throw new Exception("Class '" + BlockHelper.CharsToString((char[])table[index * 2 + 1]) + "' not found! Msg: " + e.Message);
				}
			}
		}
		return null;
	}
}
