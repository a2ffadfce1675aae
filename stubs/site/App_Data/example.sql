-- Example questions of page 1's module, run after the host's and the feature's schemas.
INSERT INTO ud_QA (Guid, ModuleID, Title, Question, Answer, IsPublished, IsHot, CreatedByName, ItemUrl, LastModified) VALUES
 ('0e9c1f7a-1111-4c1e-9a11-000000000001', 1, 'How do I post a question?', 'Where is the form for a new question?',
  '<p>Use the post-question link beside the title, or the button under the list. An editor answers and publishes it.</p>',
  1, 0, 'Ann', '~/how-do-i-post-a-question', '2026-01-05 09:00:00.000'),
 ('0e9c1f7a-1111-4c1e-9a11-000000000002', 1, 'Can I search the questions?', 'Is there a search?',
  '<p>Yes: type a word in the search box and press Search. Titles, questions and answers are searched.</p>',
  1, 1, 'Bob', '~/can-i-search-the-questions', '2026-01-04 09:00:00.000'),
 ('0e9c1f7a-1111-4c1e-9a11-000000000003', 1, 'Who answers the questions?', 'Who writes the answers?',
  '<p>The editors of the site answer each question before it is published.</p>',
  1, 0, 'Cid', '~/who-answers-the-questions', '2026-01-03 09:00:00.000'),
 ('0e9c1f7a-1111-4c1e-9a11-000000000004', 1, 'How long does an answer take?', 'When will my question be answered?',
  '<p>Most questions are answered within a few days.</p>',
  1, 0, 'Dee', '~/how-long-does-an-answer-take', '2026-01-02 09:00:00.000'),
 ('0e9c1f7a-1111-4c1e-9a11-000000000005', 1, 'Is my email shown?', 'Will other visitors see my email address?',
  '', 0, 0, 'Eve', '~/is-my-email-shown', '2026-01-06 09:00:00.000'),
 ('0e9c1f7a-1111-4c1e-9a11-000000000006', 1, 'Can I change my question?', 'I made a mistake in my question.',
  '<p>Ask one of the editors; they can change it before it is published.</p>',
  1, 0, 'Fay', '~/can-i-change-my-question', '2026-01-01 09:00:00.000');
INSERT INTO mp_FriendlyUrls (SiteID, SiteGuid, PageGuid, FriendlyUrl, RealUrl)
 SELECT 1, '4f1d6a52-8f8e-4a57-9d8f-3e4c2b1a0001', Guid, substr(ItemUrl, 3),
        '~/SwirlingQuestion/ViewAnswer.aspx?pageid=1&mid=1&item=' || Guid FROM ud_QA;
