/*
 * Resolves a type from its full or assembly-qualified name by scanning every type of every
 * assembly loaded in the current domain.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ick {
public static class TYPE {
    static public System.Type GetTypeFromName(string name) {
        return GetTypeFromName( name, GetCurrentDomainAssembliesType() );
    }

    static public System.Type GetTypeFromName(string name, IEnumerable<System.Type> types) {
        foreach ( var type in types ) {
            // The first match in assembly order is returned; null means no loaded type has that
            // name.
            if ( string.Equals( type.FullName, name ) || string.Equals( type.AssemblyQualifiedName, name ) ) {
                return type;
            }
        }
        return null;
    }

    static public IList<System.Type> GetCurrentDomainAssembliesType() {
        var asms = AppDomain.CurrentDomain.GetAssemblies();
        var types = new List<System.Type>();

        foreach ( var asm in asms ) {
            types.AddRange( asm.GetTypes() );
        }
        return types;
    }
}// class TYPE
}// namespace
