-- Schema for MariaDB run with --sql-mode=MSSQL, database dbo (stand-in for SQL Server).
-- Table and procedure names carry the prefix of the DBPrefix setting (rt_).

CREATE TABLE rt_pages (
  [id] INT AUTO_INCREMENT PRIMARY KEY, [pages_name] VARCHAR(100), [parent_id] INT NULL,
  [title] VARCHAR(255), [body] TEXT, [node_type] INT, [order_by] INT
);

CREATE TABLE rt_links (
  [NodeId] INT AUTO_INCREMENT PRIMARY KEY, [LinkBaseName] VARCHAR(100), [ParentNodeId] INT NULL,
  [Text] VARCHAR(255), [Desc] TEXT, [node_type] INT, [NavigateUrl] VARCHAR(255), [order_by] INT
);

CREATE TABLE rt_faq (
  [id] INT AUTO_INCREMENT PRIMARY KEY, [faq_name] VARCHAR(100), [parent_id] INT NULL,
  [text] VARCHAR(255), [description] TEXT, [node_type] INT, [order_by] INT
);

-- Shop: categories and items, shown in one tree.
CREATE TABLE rt_shop ([id] INT AUTO_INCREMENT PRIMARY KEY, [name] VARCHAR(100));

CREATE TABLE rt_shop_categories (
  [id] INT AUTO_INCREMENT PRIMARY KEY, [shop_id] INT, [parent_id] INT NULL,
  [title] VARCHAR(255), [desc] TEXT, [order_by] INT
);

CREATE TABLE rt_shop_items (
  [id] INT AUTO_INCREMENT PRIMARY KEY, [category_id] INT, [title] VARCHAR(255), [desc] TEXT, [order_by] INT
);

CREATE PROCEDURE rt_ShopGetId(IN ShopName VARCHAR(100))
  SELECT [id] FROM rt_shop WHERE [name] = ShopName;

CREATE PROCEDURE rt_ShopTreeRootCategories(IN ShopId INT)
  SELECT [id], [title], [desc] FROM rt_shop_categories WHERE [shop_id] = ShopId AND [parent_id] IS NULL
  ORDER BY [order_by], [title];

CREATE PROCEDURE rt_ShopTreeCheckTreeNodes(IN CategoryId INT)
  SELECT (SELECT count([id]) FROM rt_shop_categories WHERE [parent_id] = CategoryId)
       + (SELECT count([id]) FROM rt_shop_items WHERE [category_id] = CategoryId) AS [Child Count];

CREATE PROCEDURE rt_ShopTreeChildCategories(IN CategoryId INT)
  SELECT [id], [title], [desc] FROM rt_shop_categories WHERE [parent_id] = CategoryId ORDER BY [order_by], [title];

CREATE PROCEDURE rt_ShopTreeChildItems(IN CategoryId INT)
  SELECT [id], [title], [desc] FROM rt_shop_items WHERE [category_id] = CategoryId ORDER BY [order_by], [title];

-- PayPal records written by AppRegistration through SqlClient.
CREATE TABLE rt_subs (
  [txn_id] VARCHAR(255), [txn_type] VARCHAR(255), [transaction_subject] VARCHAR(255),
  [product_name] VARCHAR(255), [profile_status] VARCHAR(255), [payment_date] VARCHAR(255),
  [next_payment_date] VARCHAR(255), [payer_email] VARCHAR(255), [first_name] VARCHAR(255),
  [last_name] VARCHAR(255), [address_name] VARCHAR(255), [address_street] VARCHAR(255),
  [address_city] VARCHAR(255), [address_state] VARCHAR(255), [address_zip] VARCHAR(255),
  [address_country] VARCHAR(255), [address_country_code] VARCHAR(255),
  [address_status] VARCHAR(255), [residence_country] VARCHAR(255), [period_type] VARCHAR(255),
  [payment_cycle] VARCHAR(255), [payer_status] VARCHAR(255), [business] VARCHAR(255),
  [receiver_email] VARCHAR(255), [currency_code] VARCHAR(255), [mc_currency] VARCHAR(255),
  [initial_payment_amount] VARCHAR(255), [amount] VARCHAR(255), [amount_per_cycle] VARCHAR(255),
  [tax] VARCHAR(255), [mc_gross] VARCHAR(255), [mc_fee] VARCHAR(255),
  [outstanding_balance] VARCHAR(255), [payment_status] VARCHAR(255), [payment_type] VARCHAR(255),
  [payment_fee] VARCHAR(255), [payment_gross] VARCHAR(255), [shipping] VARCHAR(255),
  [protection_eligibility] VARCHAR(255), [payer_id] VARCHAR(255), [charset] VARCHAR(255),
  [recurring_payment_id] VARCHAR(255), [notify_version] VARCHAR(255), [verify_sign] VARCHAR(255),
  [receiver_id] VARCHAR(255), [product_type] VARCHAR(255), [time_created] VARCHAR(255),
  [ipn_track_id] VARCHAR(255)
);

CREATE TABLE rt_paypal_sales (
  [all_data] TEXT, [txn_id] VARCHAR(255), [mc_gross] VARCHAR(255), [address_status] VARCHAR(255),
  [tax] VARCHAR(255), [payer_id] VARCHAR(255), [address_street] VARCHAR(255),
  [payment_date] VARCHAR(255), [server_date] VARCHAR(255), [payment_status] VARCHAR(255),
  [charset] VARCHAR(255), [address_zip] VARCHAR(255), [mc_shipping] VARCHAR(255),
  [mc_handling] VARCHAR(255), [first_name] VARCHAR(255), [mc_fee] VARCHAR(255),
  [address_country_code] VARCHAR(255), [address_name] VARCHAR(255), [custom] VARCHAR(255),
  [payer_status] VARCHAR(255), [business] VARCHAR(255), [address_country] VARCHAR(255),
  [num_cart_items] VARCHAR(255), [address_city] VARCHAR(255), [payer_email] VARCHAR(255),
  [payment_type] VARCHAR(255), [last_name] VARCHAR(255), [address_state] VARCHAR(255),
  [receiver_email] VARCHAR(255), [payment_fee] VARCHAR(255), [receiver_id] VARCHAR(255),
  [txn_type] VARCHAR(255), [mc_currency] VARCHAR(255), [residence_country] VARCHAR(255),
  [payment_gross] VARCHAR(255)
);

CREATE TABLE rt_paypal_items (
  [txn_id] VARCHAR(255), [item_number] VARCHAR(255), [mc_handling] VARCHAR(255),
  [mc_shipping] VARCHAR(255), [item_name] VARCHAR(255), [quantity] VARCHAR(255),
  [mc_gross] VARCHAR(255)
);
