/*
 * SSML sub: the subplugin button asks for the alias and wraps the selected text in
 * <sub alias="...">.
 */
tinymce.PluginManager.add('subplugin', function (editor) {
    editor.ui.registry.addButton('subplugin', {
        text: 'sub',
        onAction: function () {
            editor.windowManager.open({
                title: 'sub',
                body: { type: 'panel', items: [{ type: 'input', name: 'value', label: 'alias' }] },
                buttons: [{ type: 'cancel', text: 'Cancel' }, { type: 'submit', text: 'OK', primary: true }],
                onSubmit: function (dialog) {
                    editor.selection.setContent('<sub alias="' + dialog.getData().value + '">' + editor.selection.getContent() + '</sub>');
                    dialog.close();
                }
            });
        }
    });
});
