/*
 * Turns an enum value into display text by reflection. It finds the field named by the value's
 * ToString and returns that field's DescriptionAttribute text, or the name itself when there is no
 * such attribute.
 */
using System;
using System.ComponentModel;

        class EnumUtil
        {
            /// <summary>
            /// 获取对象的描述。
            /// </summary>
            /// <param name="enumValue">指定的枚举值。</param>
            /// <returns>返回枚举值的描述。</returns>
            public static string GetEnumDescription(Enum enumValue)
            {
                string str = enumValue.ToString();
                System.Reflection.FieldInfo field = enumValue.GetType().GetField(str);
                object[] objs = field.GetCustomAttributes(typeof(DescriptionAttribute), false);    //获取描述属性
                if (objs == null || objs.Length == 0)    //当描述属性没有时，直接返回名称
                    return str;
                // DescriptionAttribute can appear only once on a member, so the first entry is the
                // only one.
                DescriptionAttribute descriptionAttribute = (DescriptionAttribute)objs[0];
                return descriptionAttribute.Description;
            }
        }
