/*
 * SSML lang: the langplugin button asks for the xml:lang and wraps the selected text in
 * <lang xml:lang="...">.
 */
tinymce.PluginManager.add('langplugin', function (editor) {
    editor.ui.registry.addButton('langplugin', {
        text: 'lang',
        onAction: function () {
            editor.windowManager.open({
                title: 'lang',
                body: { type: 'panel', items: [{ type: 'input', name: 'value', label: 'xml:lang' }] },
                buttons: [{ type: 'cancel', text: 'Cancel' }, { type: 'submit', text: 'OK', primary: true }],
                onSubmit: function (dialog) {
                    editor.selection.setContent('<lang xml:lang="' + dialog.getData().value + '">' + editor.selection.getContent() + '</lang>');
                    dialog.close();
                }
            });
        }
    });
});
