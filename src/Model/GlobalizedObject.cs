/*
 * Makes a property grid see every property of a derived object as a GlobalizedPropertyDescriptor.
 * GetProperties takes the default descriptors and wraps each one. The other interface methods hand
 * back the default type information. The true argument in each TypeDescriptor call tells it to
 * skip this object's own ICustomTypeDescriptor; without it, GetProperties(this, ...) would call
 * straight back into this method and never end.
 */
namespace Syretra.Tools.ImageTrimmer.Model {
    using System;
    using System.ComponentModel;

    /// <summary>
    ///  プロパティグリッドに全てのプロパティを
    ///  <see cref="GlobalizedPropertyDescriptor"/> として見せる基底クラスです。
    /// </summary>
    public class GlobalizedObject : ICustomTypeDescriptor {

	/// <summary>
	///  プロパティを GlobalizedPropertyDescriptor で包んで返します。
	/// </summary>
	public PropertyDescriptorCollection GetProperties(Attribute[] attributes) {
	    // The collection starts empty and is not read-only, so Add can fill it. The result keeps
	    // the order the default descriptors came in.
	    PropertyDescriptorCollection properties = new PropertyDescriptorCollection(null);
	    foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(this, attributes, true)) {
		properties.Add(new GlobalizedPropertyDescriptor(property));
	    }
	    return properties;
	}

	/// <summary>
	/// A null filter means no attribute filter, so every default property gets wrapped.
	/// </summary>
	public PropertyDescriptorCollection GetProperties() {
	    return GetProperties(null);
	}

	// 以下は既定の型情報をそのまま返します。
	public AttributeCollection GetAttributes() { return TypeDescriptor.GetAttributes(this, true); }
	public string GetClassName() { return TypeDescriptor.GetClassName(this, true); }
	public string GetComponentName() { return TypeDescriptor.GetComponentName(this, true); }
	public TypeConverter GetConverter() { return TypeDescriptor.GetConverter(this, true); }
	public EventDescriptor GetDefaultEvent() { return TypeDescriptor.GetDefaultEvent(this, true); }
	public PropertyDescriptor GetDefaultProperty() { return TypeDescriptor.GetDefaultProperty(this, true); }
	public object GetEditor(Type editorBaseType) { return TypeDescriptor.GetEditor(this, editorBaseType, true); }
	public EventDescriptorCollection GetEvents() { return TypeDescriptor.GetEvents(this, true); }
	public EventDescriptorCollection GetEvents(Attribute[] attributes) { return TypeDescriptor.GetEvents(this, attributes, true); }
	/// <summary>
	/// Returning this makes the wrapped descriptors read and write values on this same instance.
	/// </summary>
	public object GetPropertyOwner(PropertyDescriptor pd) { return this; }
    }
}
