-- Sample rows for the example (loaded after ZendaTec/schema.sql).
INSERT INTO rt_pages ([id], [pages_name], [parent_id], [title], [body], [node_type], [order_by]) VALUES
  (1, 'rt_main_pages', NULL, 'Guides', '<h1>Guides</h1>', 1, 1),
  (2, NULL, 1, 'Getting started', '<p>Open the tabs on the left.</p>', 2, 1),
  (3, 'rt_main_pages', NULL, 'About', '<p>The ZendaTec example.</p>', 2, 2);

INSERT INTO rt_faq ([id], [faq_name], [parent_id], [text], [description], [node_type], [order_by]) VALUES
  (1, 'rt_main_faq', NULL, 'Orders', '<p>Buying and paying</p>', 1, 1),
  (2, NULL, 1, 'How do I pay?', '<p>By card or PayPal.</p>', 2, 1);

INSERT INTO rt_shop ([id], [name]) VALUES (1, 'rt_main_shop');
INSERT INTO rt_shop_categories ([id], [shop_id], [parent_id], [title], [desc], [order_by]) VALUES
  (1, 1, NULL, 'Books', 'Paper', 1), (2, 1, 1, 'Novels', 'Stories', 1), (3, 1, NULL, 'Music', 'Sound', 2);
INSERT INTO rt_shop_items ([id], [category_id], [title], [desc], [order_by]) VALUES
  (100, 1, 'Atlas', 'Maps of the world', 1), (101, 2, 'Epic', 'A long story', 1);

INSERT INTO rt_links ([NodeId], [LinkBaseName], [ParentNodeId], [Text], [Desc], [node_type], [NavigateUrl], [order_by]) VALUES
  (1, 'rt_main_links', NULL, 'Tools', 'Useful links', 1, '', 1),
  (2, NULL, 1, 'Local site', 'This machine', 2, 'http://localhost/', 1);
