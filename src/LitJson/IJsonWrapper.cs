/*
 * Shared LitJson helper types: position conditions used while writing or reading, exporter and
 * importer delegates in untyped internal and generic public forms, reflection metadata pairing a
 * MemberInfo with its Type and a field flag, and a factory delegate that yields IJsonWrapper
 * instances.
 */
using System;
using System.Reflection;

namespace LitJson
{
	internal enum Condition
	{
		InArray,
		InObject,
		NotAProperty,
		Property,
		Value
	}
	internal delegate void ExporterFunc(object obj, JsonWriter writer);
	public delegate void ExporterFunc<T>(T obj, JsonWriter writer);
	internal delegate object ImporterFunc(object input);
	public delegate TValue ImporterFunc<TJson, TValue>(TJson input);
	internal struct PropertyMetadata
	{
		public MemberInfo Info;

		public bool IsField;

		public Type Type;
	}
	public delegate IJsonWrapper WrapperFactory();
}
