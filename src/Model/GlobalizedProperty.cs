namespace Syretra.Tools.ImageTrimmer.Model {
    using System;
    using System.ComponentModel;
    using System.Resources;
    using System.Reflection;

    /// <summary>
    /// これは独自に作成された拡張属性です。
    /// プロパティにカスタム属性を設定する方法は <see cref="ImageInformation">ImageInformation クラス</see> を参照してください。
    /// <para>See <see cref="ImageInformation">ImageInformation class</see> for how to add this custom attribute to a property.</para>
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class GlobalizedPropertyAttribute : Attribute {

	//フィールド
	//
	private string resourceName = string.Empty;
	/// <summary>
	/// An empty value makes the descriptor build a default key or table name. Name comes from the
	/// constructor and must not be null, since the descriptor reads its Length.
	/// </summary>
	private string resourceDescription = string.Empty; 
	private string resourceCategory = string.Empty; 
	private string resourceTable = string.Empty; 
	private bool readOnly = false; 

	//アクセサ
	//
	/// <value>表示名を設定または取得します。</value>
	public string Name {
	    get { return resourceName; }
	    set { resourceName = value; }
	}

	/// <value>プロパティの説明を設定または取得します。</value>
	public string Description {
	    get { return resourceDescription; }
	    set { resourceDescription = value; }
	}

	/// <value>カテゴリを設定または取得します。</value>
	public string Category {
	    get { return resourceCategory; }
	    set { resourceCategory = value; }
	}
      
	/// <value>リソース名を取得または設定します。</value>
	public string Table {
	    get { return resourceTable; }
	    set { resourceTable = value; }
	}

	/// <value>読み込み専用にするかどうかを取得または設定します。</value>
	public bool ReadOnly {
	    get { return readOnly; }
	    set { readOnly = value; }
	}
      
	//コンストラクタ
	//
	/// <summary>
	///  GlobalizedPropertyAttribute クラスの新しいインスタンスを
	///  初期化します。
	/// </summary>
	/// <param name="name">リソースのキー名です。</param>
	public GlobalizedPropertyAttribute(string name) { resourceName = name; }
    }

    /// <summary>
    ///  表示するプロパティの情報を保持するクラスです。
    ///  <br>System.ComponentModel.PropertyDescriptor から派生。
    ///  </br>
    /// </summary>
    public class GlobalizedPropertyDescriptor : PropertyDescriptor {
	private PropertyDescriptor basePropertyDescriptor;
	private string localizedName        = string.Empty; 
	private string localizedDescription = string.Empty; 
	private string localizedCategory    = string.Empty; 
	private bool readOnly               = false; 

	/// <summary>
	///  GlobalizedPropertyDescriptor クラスの新しいインスタンスを
	///  初期化します。
	/// </summary>
	/// <param name="basePropertyDescriptor">ラップするプロパティ記述子の
	/// <see cref="PropertyDescriptor">PropertyDescriptor</see> クラス。
	/// </param>
	public GlobalizedPropertyDescriptor(PropertyDescriptor basePropertyDescriptor) : base(basePropertyDescriptor) {
	    // Every value operation below is passed to this wrapped descriptor. Only the labels and
	    // the read-only flag are added here.
	    this.basePropertyDescriptor = basePropertyDescriptor;
	}

	/// <summary>
	///  指定したコンポーネントのこのプロパティの値をリセットするかどうかを
	///  判断するメソッドです。
	/// </summary>
	/// <returns>
	///  ラップしたプロパティ記述子の結果が返ります。
	/// </returns>
	public override bool CanResetValue(object component) {
	    return basePropertyDescriptor.CanResetValue(component);
	}
                
	/// <summary>
	///  プロパティのコンポーネントを返します。
	/// </summary>
	/// <value>このプロパティが属するコンポーネントのクラスを返す <see cref="Type"/> のインスタンス。</value>
	public override Type ComponentType {
	    get { return basePropertyDescriptor.ComponentType; }
	}

	/// <summary>
	///  表示名を取得します。
	/// </summary>
	/// <value>表示するプロパティの名前を返す <see cref="string"/> のインスタンス。</value>
	public override string DisplayName {
	    get {
		string table = string.Empty;
		string name  = string.Empty;

		// Matches the exact type, so an attribute derived from GlobalizedPropertyAttribute is
		// ignored. If several match, the last one wins.
		foreach (Attribute attr in basePropertyDescriptor.Attributes) {
		    if (attr.GetType().Equals(typeof(GlobalizedPropertyAttribute))) {
			name  = ((GlobalizedPropertyAttribute)attr).Name;
			table = ((GlobalizedPropertyAttribute)attr).Table;
		    }
		}

		// Without a Table, the resource base name is the component's full type name, for example
		// Syretra.Tools.ImageTrimmer.Model.ImageInformation, looked up in the component's own
		// assembly.
		if (table.Length == 0) {
		    table = basePropertyDescriptor.ComponentType.Namespace + "." + basePropertyDescriptor.ComponentType.Name;
		}
		if (name.Length == 0) {
		    name = basePropertyDescriptor.DisplayName;
		}

		// A new ResourceManager is built on every read. If no resource set exists for the table,
		// GetString throws instead of returning null.
		ResourceManager resource   = new ResourceManager(table, basePropertyDescriptor.ComponentType.Assembly);
		string str = resource.GetString(name);
		// A null result only means the key is missing, and the plain display name is shown in its
		// place.
		localizedName = str == null ? basePropertyDescriptor.DisplayName : str;
		            
		return localizedName;
	    }
	}

	/// <summary>
	///  このプロパティがなんのためにあるかの説明を取得します。
	/// </summary>
	/// <value>説明が書かれている、 <see cref="string"/> が返ります。</value>
	public override string Description {
	    get {
			string table = string.Empty;
			string name  = string.Empty;
			
			foreach (Attribute attr in basePropertyDescriptor.Attributes) {
				if (attr.GetType().Equals(typeof(GlobalizedPropertyAttribute))) {
					name  = ((GlobalizedPropertyAttribute)attr).Description;
					table = ((GlobalizedPropertyAttribute)attr).Table;
				}
			}
			
			if (table.Length == 0) {
				table = basePropertyDescriptor.ComponentType.Namespace + "." + basePropertyDescriptor.ComponentType.Name;
			}
			if (name.Length == 0) {
				// The default key is the base display name plus a suffix, for example "Threshold"
				// becomes "ThresholdDescription".
				name = basePropertyDescriptor.DisplayName + "Description";
			}
			
			ResourceManager resource   = new ResourceManager(table, basePropertyDescriptor.ComponentType.Assembly);
			string str = resource.GetString(name);
			// A missing key gives an empty description, not the property name.
			localizedDescription = str == null ? string.Empty : str;
                                
			return localizedDescription;
	    }
	}

	/// <summary>
	///  このプロパティはどんなカテゴリにありますか？
	///  カテゴリのテキストを返します。
	/// </summary>
	/// <value>
	///  カテゴリの名前が返ります。カテゴリがない場合は、
	///  空の文字列が返ります。
	/// </value>
	public override string Category {
	    get {
		    string table = string.Empty;
		    string name  = string.Empty;
		    
		    foreach (Attribute attr in basePropertyDescriptor.Attributes) {
			if (attr.GetType().Equals(typeof(GlobalizedPropertyAttribute))) {
			    name  = ((GlobalizedPropertyAttribute)attr).Category;
			    table = ((GlobalizedPropertyAttribute)attr).Table;
			}
		    }
		    
		    if (table.Length == 0) {
			table = basePropertyDescriptor.ComponentType.Namespace + "." + basePropertyDescriptor.ComponentType.Name;
		    }
		    if (name.Length == 0) {
			// As for Description, "Threshold" becomes "ThresholdCategory". A missing key gives an
			// empty category.
			name = basePropertyDescriptor.DisplayName + "Category";
		    }
		    
		    ResourceManager resource   = new ResourceManager(table, basePropertyDescriptor.ComponentType.Assembly);
		    string str = resource.GetString(name);
		    localizedCategory = str == null ? string.Empty : str;
		    
		    return localizedCategory;
	    }
	}

		/// <summary>
		///  プロパティの値を取得します。
		/// </summary>
		/// <param name="component">
		///  <see cref="PropertyDescriptor">基箱のプロパティ記述子</see>
		///  であるオブジェクト。
		/// </param>
		/// <returns>
		///  プロパティの値。
		/// </returns>
		public override object GetValue(object component) {
			return basePropertyDescriptor.GetValue(component);
		}

	/// <summary>
	///  プロパティの値を読み取り専用かどうか確認します。
	/// </summary>
	/// <value>
	///  読み取り専用なら true、変更可能なら false
	///  が返ります。
	///  </value>
	public override bool IsReadOnly {
	    get { 
		// Read-only if either the wrapped descriptor or this flag says so. Setting ReadOnly to
		// false cannot make a read-only base writable.
		if(basePropertyDescriptor.IsReadOnly) return basePropertyDescriptor.IsReadOnly;
		return readOnly; 
	    }
	}

	/// <summary>
	///  プロパティを読み取り専用, 読み書き可能を設定します。
	/// </summary>
	/// <value>
	///  読み取り専用なら true、変更可能なら false
	///  が返ります。
	///  </value>
	public bool ReadOnly {
	    get { return readOnly; }
	    set { readOnly = value;}
	}

	/// <summary>
	///  プロパティの名前を返します。
	///  </summary>
	/// <value>
	///  プロパティの名前を返す <see cref="string"/> のインスタンス。
	///  </value>
	public override string Name {
	    get { return basePropertyDescriptor.Name;  }
	}

	/// <summary>
	///  プロパティのデータ型を返します。
	/// </summary>
	/// <value>
	///  このプロパティの値を表す <see cref="Type"/> オブジェクト。
	///  </value>
	public override Type PropertyType {
	    get { return basePropertyDescriptor.PropertyType; }
	}

	/// <summary>
	///  指定したコンポーネントのこのプロパティの値をリセットするメソッドです。
	///  ラップしたプロパティ記述子に委譲します。
	/// </summary>
	public override void ResetValue(object component) {
	    basePropertyDescriptor.ResetValue(component);
	}

	/// <summary>
	///  プロパティのシリアライズが必要かどうかを判断するメソッドです。
	///  ラップしたプロパティ記述子に委譲します。
	/// </summary>
	/// <returns>ラップしたプロパティ記述子の結果</returns>
	public override bool ShouldSerializeValue(object component) {
	    return basePropertyDescriptor.ShouldSerializeValue(component);
	}

	/// <summary>
	///  プロパティの値を設定する。
	/// </summary>
	/// <param name="value">
	///  プロパティの値。string 型、int 型と様々。
	///  </param>
	public override void SetValue(object component, object value) {
	    basePropertyDescriptor.SetValue(component,value);
	}
    }
}
