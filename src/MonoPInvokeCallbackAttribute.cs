using System;

/// <summary>
/// 这个特性的作用：只在iOS平台有意义，声明delegate，方便native代码运行时反射获取
/// </summary>
public sealed class MonoPInvokeCallbackAttribute : Attribute
{
    // Type is needed for il2cpp's AOT because there are no attributes for generic types
    public MonoPInvokeCallbackAttribute(Type type)
    {
    }
}
